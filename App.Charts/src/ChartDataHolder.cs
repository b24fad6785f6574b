/*
 * Keeps one chart data list that callers set and read back.
 */
using System.Collections.Generic;
using Common.Util.Chart;

namespace App.Charts
{
    class ChartDataHolder
    {
        /// <summary>
        /// Null until set; the getter returns this same list, not a copy.
        /// </summary>
        private List<ChartData> chartData;
        public void SetChartData(List<ChartData> value) {
            chartData = value;
        }

        public List<ChartData> GetChartData() {
            return chartData;
        }

    }
}
