/*
 * Identifies each menu button a command button can stand for, from login and frame work through
 * printing, comments and review forms to about and feedback.
 */
namespace RALRITIA.UI {
    public enum NBCommandButtonId {
        /// <summary>
        /// Members take implicit values from 0 up, so Login is 0 and Share is 17; inserting a
        /// member shifts every later value.
        /// </summary>
        MenuButton_Login,
        MenuButton_UserInfo,
        MenuButton_InsertFrame,
        MenuButton_SmartInsertFrame,
        MenuButton_SetFrameName,
        MenuButton_BuildFrameTable,
        MenuButton_BatchPrint,
        MenuButton_SelectPrint,
        MenuButton_InsertComment,
        MenuButton_DownloadLastComment,
        MenuButton_ShowAllComments,
        MenuButton_ShowPendingComments,
        MenuButton_GenReviewForm,
        MenuButton_About,
        MenuButton_Feedback,
        MenuBttton_Shiyongjiaocheng,
        MenuBttton_JiaruQQqun,
        MenuBttton_Share
    }

}
