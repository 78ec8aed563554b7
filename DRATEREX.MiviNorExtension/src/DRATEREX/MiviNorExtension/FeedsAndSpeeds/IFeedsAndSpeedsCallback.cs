namespace DRATEREX.MiviNorExtension.FeedsAndSpeeds
{
    /// <summary>
    /// What the feeds-and-speeds import needs from the add-in: the document, its unit, and the technology page to refresh.
    /// </summary>
    public interface IFeedsAndSpeedsCallback
    {
        /// <summary>
        /// Null when no document is open.
        /// </summary>
        Esprit.Document EspritDocument { get; }

        /// <summary>
        /// When this is false, values are divided by their per-inch factor.
        /// </summary>
        bool IsMetric();

        /// <summary>
        /// Called once after each CL code written.
        /// </summary>
        void DoModify(int clCode);
    }
}
