/*
 * Carries the three score-gap thresholds and the one verdict percentage that GetDifference fills
 * in. GetLabel and Percentage report whichever verdict is set.
 */
namespace PredictionApp.Model
{
    public class PredictionDifference
    {

        public PredictionDifference(double winDifference, double winDrawDifference, double drawDifference)
        {
            WinDifference = winDifference;
            WinDrawDifference = winDrawDifference;
            DrawDifference = drawDifference;
        }
        /// <summary>
        /// Leaves all thresholds at zero. GetDifference would then divide by zero in double
        /// arithmetic, giving infinity or NaN rather than an exception.
        /// </summary>
        public PredictionDifference()
        {
        }

        public double WinDifference { get; set; }
        public double WinDrawDifference { get; set; }
        public double DrawDifference { get; set; }

        public double WinPercentage { get; set; }
        public double WinDrawPercentage { get; set; }
        public double DrawPercentage { get; set; }

        public string WinPercentageLabel
        {
            get
            {
                return "Win at " + WinPercentage + "%";
            }
        }
        public string WinDrawPercentageLabel
        {
            get
            {
                return "Win/Draw at " + WinDrawPercentage + "%";
            }
        }
        public string DrawPercentageLabel
        {
            get
            {
                return "Draw at " + DrawPercentage + "%";
            }
        }

        /// <summary>
        /// Checks in the same win, win/draw, draw order as GetDifference. Returns an empty string
        /// when no percentage is positive, such as for the losing side.
        /// </summary>
        public string GetLabel
        {
            get
            {
                if (WinPercentage > 0)
                    return WinPercentageLabel;
                else if (WinDrawPercentage > 0)
                    return WinDrawPercentageLabel;
                else if (DrawPercentage > 0)
                    return DrawPercentageLabel;
                else
                    return "";
            }
        }
        /// <summary>
        /// Follows the same priority as GetLabel and returns 0 when no verdict was set.
        /// </summary>
        public double Percentage
        {
            get
            {
                if (WinPercentage > 0)
                    return WinPercentage;
                else if (WinDrawPercentage > 0)
                    return WinDrawPercentage;
                else if (DrawPercentage > 0)
                    return DrawPercentage;
                else
                    return 0;
            }
        }

    }
}
