/*
 * Shows an OK-only notice that tells the user the feature is still being built.
 */
using IxtaVan.Theme.Controls;

namespace OtherFeatures
{
    internal static class WorkInProgressNotice
    {
        public static void ShowWorkInProgress()
        {
            NoticeHelper.ShowOk("施工中", "尽情期待", null);
        }
    }
}
