/*
 * Holds one coverage grid's settings (coverage type, extents, cell size, width, height and
 * elevation range), taken once through the constructor and exposed read-only through the
 * IGCCoverageMapParameters properties.
 */
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;
namespace Brimeto.SCS900.Framework.Map
{
	internal class CoverageMapParameters : Brimeto.SCS900.Framework.Map.IGCCoverageMapParameters
	{
		private readonly Brimeto.Notelib.NLExtents extents;
		private readonly int width;
		private readonly int height;
		/// <summary>
		/// The constructor assigns this field and the ones below, so these starting values are
		/// replaced by the caller's arguments.
		/// </summary>
		private readonly double highElevation = 2.2250738585072014E-308;
		private readonly double lowElevation = double.MaxValue;
		private readonly eCoverageType coverageType;
		private readonly double size = 10.0;
		public Brimeto.Notelib.NLExtents Extents
		{
			get
			{
				return this.extents;
			}
		}
		public double Size
		{
			get
			{
				return this.size;
			}
		}
		public int Width
		{
			get
			{
				return this.width;
			}
		}
		public int Height
		{
			get
			{
				return this.height;
			}
		}
		public double HighElevation
		{
			get
			{
				return this.highElevation;
			}
		}
		public double LowElevation
		{
			get
			{
				return this.lowElevation;
			}
		}
		public eCoverageType CoverageType
		{
			get
			{
				return this.coverageType;
			}
		}
		/// <summary>
		/// Copies each argument into its readonly field without checks, so a negative width or a
		/// low elevation above the high passes through as given.
		/// </summary>
		public CoverageMapParameters(eCoverageType coverageType, Brimeto.Notelib.NLExtents extents, double size, int width, int height, double lowElevation, double highElevation)
		{
			this.extents = extents;
			this.height = height;
			this.coverageType = coverageType;
			this.lowElevation = lowElevation;
			this.size = size;
			this.highElevation = highElevation;
			this.width = width;
		}
	}
}
