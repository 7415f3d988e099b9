using System;
using PriroTix.UI.Core;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Used for page navigation
    /// </summary>
    public class NavigationArgs
    {
        #region Constructor

        /// <summary>
        /// Shared lazily created instance returned by Default; every caller gets the same mutable
        /// object.
        /// </summary>
        private static NavigationArgs m_Default;

        /// <summary>
        /// Sets the type of the page to load
        /// </summary>
        /// <value>The type of the page.</value>
        public PageType PageType { get; set; }

        public NavigationArgs() { }

        /// <summary>
        /// Default initializer
        /// </summary>
        /// <param name="pagetype">The type of the page to display</param>
        /// <param name="parameter1">Parameter that depends on the type of page being displayed</param>
        /// <param name="parameter2">If needed, parameter for the type of page being displayed</param>
        /// <param name="continueTo">Specifies the next page to appear after the current one being displayed is dismissed. If null, it will be automatically determined by the position in the screen manager stack</param>
        public NavigationArgs(PageType pagetype, object parameter1 = null, object parameter2 = null, object parameter3 = null, object parameter4 = null, PageType? continueTo = null)
        {
            PageType = pagetype;
            Parameter1 = parameter1;
            Parameter2 = parameter2;
            Parameter3 = parameter3;
            Parameter4 = parameter4;
            ContinueTo = continueTo;
        }
        #endregion

        /// <summary>
        /// Gets or sets a value that determines which page should be the next one to be displayed
        /// </summary>
        /// <value>The type of the continue to.</value>
        public PageType? ContinueTo { get; set; }

        /// <summary>
        /// Parameter1 that's used to determine what the page being displayed will use as source for its data
        /// </summary>
        /// <value>The parameter1.</value>
        public Object Parameter1 { get; set; }

        /// <summary>
        /// Parameter2 
        /// </summary>
        /// <value>The parameter.</value>
        public Object Parameter2 { get; set; }

        /// <summary>
        /// Parameter3 
        /// </summary>
        /// <value>The parameter.</value>
        public Object Parameter3 { get; set; }

        /// <summary>
        /// Parameter4 
        /// </summary>
        /// <value>The parameter.</value>
        public Object Parameter4 { get; set; }

        /// <summary>
        /// Gets or sets a callback that will be executed after the page being dismissed has completely disappeared
        /// </summary>
        /// <value>The after animation finished.</value>
        public EventHandler AfterAnimationFinished { get; set; }

        /// <summary>
        /// Gets or sets a callback that will be executed as soon as the page is displayed
        /// </summary>
        /// <value>The page appearing.</value>
        public EventHandler PageAppearing { get; set; }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public static NavigationArgs Default
        {
            get
            {
                // The null check and assignment are not locked, so two threads may each create an
                // instance on first use. The properties are settable, so a change made through
                // Default is seen by every later caller.
                if (m_Default == null)
                    m_Default = new NavigationArgs() { PageType = PageType.NotSpecified };
                return m_Default;
            }
        }
    }
}
