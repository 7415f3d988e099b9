// Stand-in for Android.Graphics.Canvas (Mono.Android). Nothing is rasterised here: the canvas records
// each circle, arc and text it is asked to draw, with its arguments and a copy of the paint as it
// was at that moment, in Calls.
using System.Collections.Generic;

namespace Android.Graphics
{
	public class Canvas
	{
		public Canvas()
		{
		}

		/// <summary>
		/// The drawing calls made on this canvas, in order. (Stand-in only: Android keeps pixels.)
		/// </summary>
		public List<RecordedCall> Calls { get; } = new List<RecordedCall>();

		public virtual void DrawCircle(float cx, float cy, float radius, Paint paint)
		{
			this.Calls.Add(new RecordedCall(nameof(DrawCircle), paint, cx, cy, radius));
		}

		public virtual void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
		{
			this.Calls.Add(new RecordedCall(nameof(DrawArc), paint, new RectF(oval), startAngle, sweepAngle, useCenter));
		}

		public virtual void DrawText(string text, float x, float y, Paint paint)
		{
			this.Calls.Add(new RecordedCall(nameof(DrawText), paint, text, x, y));
		}

		/// <summary>
		/// One drawing call: the method's name, its arguments before the paint (rectangles copied)
		/// and a copy of the paint.
		/// </summary>
		public sealed class RecordedCall
		{
			internal RecordedCall(string name, Paint paint, params object[] arguments)
			{
				this.Name = name;
				this.Paint = new Paint(paint);
				this.Arguments = arguments;
			}

			public string Name { get; }

			public object[] Arguments { get; }

			public Paint Paint { get; }
		}
	}
}
