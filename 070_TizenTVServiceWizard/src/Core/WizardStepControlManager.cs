/*
 * Groups page-step control calls in a singleton; every method body here is empty, so none of them
 * change any state, and ChangePage returns WIZARD_CHANGE_PAGE_SUCCESS whatever direction, step or
 * page name it gets.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed class WizardStepControlManager : Singleton<WizardStepControlManager>
    {
        /// <summary>
        /// The values are fixed at 0, 1 and 2, so they stay stable when cast to int.
        /// </summary>
        public enum WIZARD_CHANGE_PAGE_RESULT
        {
            WIZARD_CHANGE_PAGE_SUCCESS = 0,
            WIZARD_CHANGE_PAGE_IGNORE = 1,
            WIZARD_CHANGE_PAGE_EXIT = 2
        }

        public void ChangeLanguage(bool isReversed)
        {
        }

        public WIZARD_CHANGE_PAGE_RESULT ChangePage(PageMovingDirections movingType, int step, string pageName)
        {
            return WIZARD_CHANGE_PAGE_RESULT.WIZARD_CHANGE_PAGE_SUCCESS;
        }

        public void SetNextPageForced(int pageIndex)
        {
        }

        public void SetNextPageWithSkip(int pageIndex)
        {
        }

        public void RestructOrderedPage()
        {
        }

        public void UpdateStepInfo(string curPage, string prevPage)
        {
        }
    }
}
