/*
 * Defines a fixed set of cutting-data parameters, each identified by a short symbol, as shared
 * static instances; the protected constructor lets derived types add more.
 */
namespace DRATEREX.LordeVel.MiviNorReader.FeedsAndSpeeds
{
	public class FeedSpeedParameter
	{
		public string Symbol { get; }
		public string SymbolMc { get; }

		/// <summary>
		/// Each instance takes the default SymbolMc, which is the symbol in parentheses, so
		/// AxialDepthOfCut has Symbol "ap" and SymbolMc "(ap)".
		/// </summary>
		public static readonly FeedSpeedParameter AxialDepthOfCut = new FeedSpeedParameter("ap");
		public static readonly FeedSpeedParameter RadialWidthOfCut = new FeedSpeedParameter("ae");
		public static readonly FeedSpeedParameter FeedPerTooth = new FeedSpeedParameter("fz");
		public static readonly FeedSpeedParameter FeedRate = new FeedSpeedParameter("Vf");
		public static readonly FeedSpeedParameter CuttingSpeed = new FeedSpeedParameter("Vc");
		public static readonly FeedSpeedParameter SpindleSpeed = new FeedSpeedParameter("n");
		public static readonly FeedSpeedParameter FeedPerRevolution = new FeedSpeedParameter("fn");
		public static readonly FeedSpeedParameter MaterialRemovalRate = new FeedSpeedParameter("MRR");
		public static readonly FeedSpeedParameter NumberOfEffectiveInsertsOrFlutes = new FeedSpeedParameter("z");
		public static readonly FeedSpeedParameter PowerAtTool = new FeedSpeedParameter("Pcut");
		public static readonly FeedSpeedParameter TorqueAtTool = new FeedSpeedParameter("Tcut");

		public const string SymbolAttrName = "symbol";

		protected FeedSpeedParameter(string symbol, string symbolMc = null)
		{
			Symbol = symbol;
			SymbolMc = symbolMc ?? $"({symbol})";
		}
	}
}
