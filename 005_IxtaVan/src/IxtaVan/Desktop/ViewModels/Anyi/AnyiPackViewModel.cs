/*
 * Wraps one animation pack for the view and writes it back to disk. Construction copies the pack's
 * path, read-only flag and icon reference and builds the data view model with a back-reference, so
 * groups can call Save on this object. Saving first pushes view-model state into the same AnyiPack
 * through ExportPack and then serializes it with AnyiPackerV3 into a newly created file. Unusable
 * paths and failures are only logged.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxtaVan.Core;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Animation.Anyi;
using Newtonsoft.Json;

namespace IxtaVan.Desktop.ViewModels.Anyi
{
    public class AnyiPackViewModel: BaseViewModel
    {
        /// <summary>
        /// Assigned once by the public constructor; ExportPack mutates and returns this same
        /// instance.
        /// </summary>
        public AnyiPack AnyiPack { get; }
        public string Path { get; private set; }
        PackResource iconResource;
        /// <summary>
        /// The setter only forwards to OnIconResource, which both stores the value and resolves
        /// Icon.
        /// </summary>
        public PackResource IconResource { get => iconResource;
            set {
                OnIconResource(value);
            }
        }
        private ImageSource icon;
        public ImageSource Icon { get => icon;
            set => SetProperty(ref icon, value); }
        public string Name
        {
            get => AnyiPack.Property.Name;
            set
            {
                AnyiPack.Property.Name = value;
                RaiseEvent(nameof(Name));
            }
        }

        AnyiDataViewModel anyiDataViewModel;
        public AnyiDataViewModel Data
        {
            get => anyiDataViewModel;
            set => SetProperty(ref anyiDataViewModel, value);
        }

        bool isReadOnly;
        public bool IsReadOnly
        {
            get => isReadOnly;
            set => SetProperty(ref isReadOnly, value);
        }
        AnyiPackViewModel()
        {
            var pack = AnyiPack;
        }

        public AnyiPackViewModel(AnyiPack pack):this()
        {
            AnyiPack = pack;
            // Data gets this object as its pack, so saves started from groups reach Save here.
            Data = new AnyiDataViewModel(pack.Data) { AnyiPackViewModel = this };
            Path = pack.Path;
            // Runs after AnyiPack is assigned, so OnIconResource can resolve the image; IsReadOnly
            // is set last.
            IconResource = pack.Property.PackIcon;
            IsReadOnly = pack.IsReadOnly;
        }



        private void OnIconResource(PackResource resource)
        {
            iconResource = resource;
            RaiseEventOnlyUI(nameof(IconResource));
            // Without a pack the resource is stored and announced, but Icon keeps its previous
            // value.
            if (AnyiPack == null)
                return;
            Icon = AnyiPack.Resources.GetImage(resource);
        }

        private Uri Bitmap2Uri(ImageSource img)
        {
            if (img is BitmapImage bImg)
            {
                return bImg.UriSource;
            }
            return null;
        }

        /// <summary>
        /// A source that is not a BitmapImage, or has no UriSource, gives an empty string instead
        /// of null.
        /// </summary>
        private string GetLocalPath(ImageSource imageSource)
        {
            var uri = Bitmap2Uri(imageSource);
            if (uri == null) return string.Empty;
            return uri.LocalPath;
        }

        /// <summary>
        /// 主要结构更改后调用，或以后如果config结构单独抽离出来后也手动调用
        /// </summary>
        public AnyiPack ExportPack()
        {
            // Data.ExportData rebuilds the model data from the view models, so this must run
            // before serializing.
            AnyiPack.Data = Data.ExportData();
            AnyiPack.Property.PackIcon = IconResource;
            return AnyiPack;
        }


        public void Save()
        {
            // Read-only packs never save; otherwise the file at the pack's own Path is
            // overwritten.
            if (IsReadOnly) return;
            SaveAs(Path);
        }

        public bool GetIsReadOnly()
        {
            return IsReadOnly;
        }

        /// <summary>
        /// Because this is async void, callers cannot await the write or see its errors, which are
        /// logged inside.
        /// </summary>
        public async void SaveAs(string path)
        {
            if (GetIsReadOnly()) return;
            // Export happens before the path check, so the model is updated even when nothing is
            // written.
            var pack = ExportPack();
            var ast = path;
            if (string.IsNullOrWhiteSpace(ast))
            {
                Logger.Info($"AnyiPackViewModel.SaveAs: filePath is null");
                return;
            }

            try
            {
                if (FileSystemHelper.IsFileReadOnly(ast))
                {
                    Logger.Info($"AnyiPackViewModel.SaveAs: filePath is readonly");
                    return;
                }
                // The pack is written to a temporary file first; it moves over the target only
                // after Pack completes, and the using block closes the stream before that.
                var tempPath = ast + ".tmp";
                using (var fileStream = new FileStream(tempPath, FileMode.Create))
                {
                    await AnyiPackerV3.Pack(pack, fileStream);
                }
                if (File.Exists(ast))
                    File.Replace(tempPath, ast, null);
                else
                    File.Move(tempPath, ast);
            }
            catch(Exception e)
            {
                Logger.Info($"AnyiPackViewModel.SaveAs: serialize error, {e.Message}");
            }
        }

        /// <summary>
        /// Same write as SaveAs but without the IsReadOnly check, so it writes even a pack flagged
        /// read-only, as long as the target file itself is not read-only.
        /// </summary>
        public async void SaveAsCore(string path)
        {
            var pack = ExportPack();
            var ast = path;
            if (string.IsNullOrWhiteSpace(ast))
            {
                Logger.Info($"AnyiPackViewModel.SaveAsCore: filePath is null");
                return;
            }

            try
            {
                if (FileSystemHelper.IsFileReadOnly(ast))
                {
                    Logger.Info($"AnyiPackViewModel.SavSaveAsCoreeAs: filePath is readonly");
                    return;
                }
                using var fileStream = new FileStream(ast, FileMode.Create);
                await AnyiPackerV3.Pack(pack, fileStream);
            }
            catch(Exception e)
            {
                Logger.Info($"AnyiPackViewModel.SaveAsCore: serialize error, {e.Message}");
            }
        }

    }
}
