// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB colour value.
namespace Android.Graphics
{
	public struct Color
	{
		int m_Argb;

		public Color(byte r, byte g, byte b, byte a)
		{
			m_Argb = (a << 24) | (r << 16) | (g << 8) | b;
		}

		public static Color Transparent
		{
			get { return new Color(0, 0, 0, 0); }
		}

		public byte A { get { return (byte)(m_Argb >> 24); } }

		public byte R { get { return (byte)(m_Argb >> 16); } }

		public byte G { get { return (byte)(m_Argb >> 8); } }

		public byte B { get { return (byte)m_Argb; } }

		public static Color Argb(int alpha, int red, int green, int blue)
		{
			return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
		}

		public static bool operator ==(Color left, Color right)
		{
			return left.m_Argb == right.m_Argb;
		}

		public static bool operator !=(Color left, Color right)
		{
			return left.m_Argb != right.m_Argb;
		}

		public override bool Equals(object obj)
		{
			return obj is Color other && other.m_Argb == m_Argb;
		}

		public override int GetHashCode()
		{
			return m_Argb;
		}

		public override string ToString()
		{
			return string.Format("Color [A={0}, R={1}, G={2}, B={3}]", this.A, this.R, this.G, this.B);
		}
	}
}
