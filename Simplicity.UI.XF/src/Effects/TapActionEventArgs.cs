using System;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Effects
{
    /// <summary>
    /// One tap on an element: where and when it started and ended, and whether it was short or
    /// long.
    /// </summary>
    public class TapActionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TapActionEventArgs"/> class.
        /// </summary>
        /// <param name="id">Pointer id of the touch.</param>
        /// <param name="actionType">Short or long tap.</param>
        /// <param name="startTime">When the finger went down.</param>
        /// <param name="endTime">When the finger went up.</param>
        /// <param name="startPoint">Where the finger went down.</param>
        /// <param name="endPoint">Where the finger went up.</param>
        public TapActionEventArgs(int id, TapActionType actionType, DateTime startTime, DateTime endTime, Point startPoint, Point endPoint)
        {
            Id = id;
            ActionType = actionType;
            StartTime = startTime;
            EndTime = endTime;
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public int Id { get; }

        public TapActionType ActionType { get; }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }

        public Point StartPoint { get; }

        public Point EndPoint { get; }
    }
}
