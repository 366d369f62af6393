/*
 * Tests which context-menu flags TimelineMenuContext turns on for a chosen set of UIDs within one
 * fixed sequence of loose effects and a group. Each case feeds the selection through
 * UpdateAnimation or UpdateTag, and most then call UpdateNotify with the menu type before reading
 * the flags. The last case reuses one instance for a tag menu and then an animation menu.
 */
using System.Collections.Generic;
using IxtaVan.Desktop.Timeline;
using TorriTro.TimeAxis;
using Xunit;

namespace IxtaVan.Tests.Timeline
{
    public class TimelineMenuContextTests
    {
        // [E1 click, G2 {E3 click, E4 auto}, E5 auto]
        private static XSequence Sequence()
        {
            // A fresh sequence is built on every call, so no case shares nodes with another.
            var seq = new XSequence();
            seq.Nodes.Add(new XEffect { UID = 1, IsClickTriggered = true });
            seq.Nodes.Add(new XGroup
            {
                UID = 2,
                Children = new List<XEffect>
                {
                    new XEffect { UID = 3, IsClickTriggered = true },
                    new XEffect { UID = 4 },
                }
            });
            seq.Nodes.Add(new XEffect { UID = 5 });
            return seq;
        }

        private static TimelineMenuContext Menu(params int[] uids)
        {
            var menu = new TimelineMenuContext().UpdateAnimation(Sequence(), uids);
            menu.UpdateNotify(TimelineMenuType.Animation);
            return menu;
        }

        [Fact]
        public void TwoLooseEffectsCanBeGroupedAndTakeEitherTrigger()
        {
            // UIDs 1 and 5 are both top-level effects, one click-triggered and one auto. They can
            // be grouped, and either trigger can be applied to the mixed selection.
            var menu = Menu(1, 5);
            Assert.True(menu.MakeGroupEnable);
            Assert.True(menu.GroupVisible);
            Assert.False(menu.MakeLargerGroupEnable);
            Assert.False(menu.UngroupEnable);
            Assert.False(menu.PickAwayFromGroupEnable);
            Assert.True(menu.IsClickTriggerEnable);
            Assert.True(menu.IsAutoTriggerEnable);
            Assert.False(menu.TagEnable);
        }

        [Fact]
        public void GroupAndChildSelectionsOfferTheirOwnEntries()
        {
            // Group 2 selected together with loose effect 1 allows ungrouping and folding both
            // into a larger group, but not a new plain group.
            var group = Menu(2, 1);
            Assert.True(group.UngroupEnable);
            Assert.True(group.MakeLargerGroupEnable);
            Assert.False(group.MakeGroupEnable);
            Assert.False(group.PickAwayFromGroupEnable);

            // Effect 3 sits inside group 2, so it can be picked out of the group but not
            // ungrouped.
            var child = Menu(3);
            Assert.True(child.PickAwayFromGroupEnable);
            Assert.False(child.UngroupEnable);
            // the only selected effect is click-triggered: only the auto trigger is offered
            Assert.False(child.IsClickTriggerEnable);
            Assert.True(child.IsAutoTriggerEnable);
        }

        [Fact]
        public void NoSelectionAndTagMenusGateTheFlags()
        {
            // With a null selection the context is invalid and every flag is false, even before
            // any UpdateNotify.
            var none = new TimelineMenuContext().UpdateAnimation(Sequence(), null);
            Assert.False(none.IsValid);
            Assert.True(none.IsAllFalse());

            // UpdateTag(true) on top of an animation selection leaves only tag editing on.
            // Tagging, renaming and deleting stay off.
            var tag = Menu(1).UpdateTag(true);
            tag.UpdateNotify(TimelineMenuType.Tag);
            Assert.True(tag.TagEditEnable);
            Assert.False(tag.TagEnable);
            Assert.False(tag.RenameEnable);
            Assert.False(tag.DeleteEnable);
        }

        [Fact]
        public void AnimationMenuAfterATagMenuShowsTheGroupEntries()
        {
            // A tag menu runs first on the same instance. The later animation menu must still show
            // the group entries, so nothing left from the tag pass may hide them.
            var menu = new TimelineMenuContext().UpdateTag(false);
            menu.UpdateNotify(TimelineMenuType.Tag);

            menu.UpdateAnimation(Sequence(), new[] { 1, 5 }).UpdateNotify(TimelineMenuType.Animation);

            Assert.True(menu.GroupVisible);
        }
    }
}
