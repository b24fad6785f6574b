namespace Common.Util.Chart
{
    /// <summary>
    /// One point of chart data, as held by App.Charts.ChartDataHolder.
    /// </summary>
    public class ChartData
    {
    }
}
