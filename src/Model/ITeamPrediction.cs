/*
 * Declares the five weighted score components of a team prediction, which the soccer
 * implementation adds into one total.
 */
using Newtonsoft.Json.Linq;

namespace PredictionApp.Model
{
    public interface ITeamPrediction
    {
        decimal GetLeaguePositionPerecentage();
        decimal GetLeaguePointPerecentage();
        decimal GetLastGamesPerecentage();
        decimal GetLastHeadtoheadPerecentage();
        decimal GetAwayOrHomePerecentage();
    }
}
