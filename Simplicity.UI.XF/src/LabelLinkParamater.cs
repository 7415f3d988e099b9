namespace Simplicity.UI.XF
{
    /// <summary>
    /// The command parameter of <see cref="Label.LinkTapCommand"/>: which link of the label was
    /// tapped.
    /// </summary>
    public class LabelLinkParamater
    {
        /// <summary>
        /// The link's id attribute, e.g. "TermsAndConditions"; null when it has none.
        /// </summary>
        public string LinkId { get; set; }

        /// <summary>
        /// The link's text, e.g. an e-mail address or phone number.
        /// </summary>
        public string LinkText { get; set; }
    }
}
