using System.Collections.Generic;

namespace Simplicity.UI.XF.Wizard
{
    /// <summary>
    /// A wizard that walks through steps of type TStep, each loaded with a request of type
    /// TRequest.
    /// </summary>
    public interface IWizard<TRequest, TStep>
    {
        /// <summary>
        /// The step shown now.
        /// </summary>
        TStep CurrentStep { get; set; }

        /// <summary>
        /// The steps loaded so far.
        /// </summary>
        List<TStep> Steps { get; }

        /// <summary>
        /// Whether the current step is the last one.
        /// </summary>
        bool IsLastStep { get; set; }

        /// <summary>
        /// The step after the current one, or the default when there is none.
        /// </summary>
        TStep GoToNextStep();

        /// <summary>
        /// The step before the current one, or the default when there is none.
        /// </summary>
        TStep GoToPreviousStep();

        /// <summary>
        /// The last step.
        /// </summary>
        TStep GoToLastStep();
    }
}
