/*
 * Round-trips a sample AnyiPack through AnyiPackerV3 in memory and on disk. Tests that
 * AnimationHelper's read-only marking changes the file's first byte and that EffectManager still
 * loads such a file as read-only. Checks that EffectSettingViewModel saves a change and a new
 * instance reads it back. The collection attribute keeps it from running alongside the other
 * classes that use the desktop databases.
 */
extern alias Desktop;
using System;
using System.IO;
using System.Linq;
using Desktop::AnimHelperHost;
using Desktop::IxtaVan.Desktop.Animation;
using Desktop::IxtaVan.Desktop.Animation.Anyi;
using Desktop::IxtaVan.Desktop.Animation.Anyi.Effects;
using Desktop::IxtaVan.Desktop.ViewModels;
using IxtaVan.Core.Plugin;
using Xunit;

namespace IxtaVan.Tests.Desktop
{
    [Collection(DesktopDatabases.Name)]
    public class PackAndStorageTests
    {
        /// <summary>
        /// One group holding a classic effect and a grid container with a single item at PosID 13,
        /// plus a three-byte resource under "icon".
        /// </summary>
        static AnyiPack SamplePack()
        {
            var grid = new GridContainerEffect { Name = "grid", LayoutType = GridContainerLayoutEnum.PocketX3, PrimaryPosID = 13 };
            grid.Items.Add(new GridItem { PosID = 13, AnyiEffect = new AnImClassicEffect { Name = "middle" } });
            var pack = new AnyiPack();
            pack.Property.Name = "sample";
            pack.Data.Groups.Add(new AnyiGroup { Name = "g1", Effects = { new AnImClassicEffect { Name = "fade" }, grid } });
            pack.Resources.AnyiResourceItems.Add(new AnyiResourceItem { PackURL = "icon", Data = new byte[] { 1, 2, 3 } });
            return pack;
        }

        [Fact]
        public async System.Threading.Tasks.Task PackWritesAZipThatDepacksToTheSamePack()
        {
            using var stream = new MemoryStream();
            await AnyiPackerV3.Pack(SamplePack(), stream);

            // A zip archive begins with 'P' 'K'; only the first byte is checked.
            Assert.Equal((byte)'P', stream.ToArray()[0]);
            // The second argument sets IsReadOnly on the result: false here, true when the same
            // stream is read again below.
            var back = AnyiPackerV3.Depack(stream, false);

            Assert.Equal("sample", back.Property.Name);
            Assert.False(back.IsReadOnly);
            var group = back.Data.Groups.Single();
            Assert.Equal("g1", group.Name);
            Assert.Equal("fade", Assert.IsType<AnImClassicEffect>(group.Effects[0]).Name);
            var grid = Assert.IsType<GridContainerEffect>(group.Effects[1]);
            // The drag editor's name for a layout reads back as the importer's name for the same cells.
            Assert.Equal(GridContainerLayoutEnum.Layout33, grid.LayoutType);
            // The grid keeps its one item's position and the name of its nested effect.
            Assert.Equal((13, "middle"), (grid.Items.Single().PosID, grid.Items.Single().AnyiEffect.Name));
            Assert.Equal(new byte[] { 1, 2, 3 }, back.Resources.GetData("icon"));

            Assert.True(AnyiPackerV3.Depack(stream, true).IsReadOnly);
        }

        [Fact]
        public async System.Threading.Tasks.Task ALockedPackFileReadsBackReadOnly()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".anyi");
            try
            {
                // The using statement closes the file before the flag checks read it.
                using (var file = new FileStream(path, FileMode.Create))
                    await AnyiPackerV3.Pack(SamplePack(), file);
                Assert.False(AnimationHelper.NeedsFlagUpdate(path));

                // Marking the file turns its first byte from 'P' to 'Q', and NeedsFlagUpdate
                // reports that; marking it writable reverses both.
                AnimationHelper.MarkFileReadOnly(path);
                Assert.True(AnimationHelper.NeedsFlagUpdate(path));
                Assert.Equal((byte)'Q', File.ReadAllBytes(path)[0]);
                // The library still reads a locked pack, as a read-only one named after its file.
                var locked = EffectManager.GetAnyiPack(path);
                Assert.True(locked.IsReadOnly);
                // The locked pack is named after its file, not the stored "sample", and remembers
                // its path.
                Assert.Equal((Path.GetFileNameWithoutExtension(path), path), (locked.Property.Name, locked.Path));
                Assert.Equal("g1", locked.Data.Groups.Single().Name);

                AnimationHelper.MarkFileWritable(path);
                Assert.False(AnimationHelper.NeedsFlagUpdate(path));
                // The using declaration closes this stream when the try block ends, before the
                // finally block deletes the file.
                using var read = File.OpenRead(path);
                Assert.Equal("sample", AnyiPackerV3.Depack(read, false).Property.Name);
            }
            finally
            {
                // The attributes are reset to Normal first because File.Delete fails on a file
                // that has the read-only attribute.
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }

        [Fact]
        public void EffectSettingsAreSavedWhenChangedAndReadBack()
        {
            // A change is saved outside the instance: a fresh view model reads back the trigger
            // mode and add mode just set and has the same ID.
            var first = new EffectSettingViewModel();
            string changed = null;
            first.PropertyChanged += (s, e) => changed = e.PropertyName;

            first.TriggerMode = EffectTriggerMode.AfterPrevious;
            Assert.Equal(nameof(EffectSettingViewModel.TriggerMode), changed);
            Assert.Equal(EffectTriggerMode.AfterPrevious, new EffectSettingViewModel().TriggerMode);

            // The int property sets the enum-typed AddMode.
            first.AddModeInt = (int)EffectAddMode.Cover;
            var second = new EffectSettingViewModel();
            Assert.Equal(EffectAddMode.Cover, second.AddMode);
            Assert.Equal(first.ID, second.ID);
        }
    }
}
