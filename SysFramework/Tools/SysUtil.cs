namespace SysFramework.Tools
{
    using System.Windows.Forms;

    /// <summary>
    /// Buttons shown by an alert.
    /// </summary>
    public enum Choice
    {
        /// <summary>
        /// Members carry MessageBoxButtons values, so the cast in ShowAlert yields that exact
        /// button set. A new member needs a matching MessageBoxButtons value.
        /// </summary>
        OK = MessageBoxButtons.OK,
        YesNo = MessageBoxButtons.YesNo
    }

    /// <summary>
    /// Icon shown by an alert.
    /// </summary>
    public enum IconType
    {
        /// <summary>
        /// Same rule as Choice, with MessageBoxIcon values.
        /// </summary>
        Info = MessageBoxIcon.Information,
        WARNING = MessageBoxIcon.Warning,
        Question = MessageBoxIcon.Question
    }

    /// <summary>
    /// Common helpers of the user interface.
    /// </summary>
    public static class SysUtil
    {
        /// <summary>
        /// Shows a message box and returns the button the user chose.
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strMessage, Choice p_Choice, IconType p_Icon)
        {
            return MessageBox.Show(p_strMessage, p_strTitle, (MessageBoxButtons)p_Choice, (MessageBoxIcon)p_Icon);
        }
    }
}
