using System.Collections.Generic;

namespace App.Charts
{
    class ChartDataHolder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChartDataHolder() {}
        /// <summary>
        /// Stays null until SetChartData is called, so GetChartData returns null on a fresh holder.
        /// </summary>
        private global::System.Collections.Generic.List<global::Common.Util.Chart.ChartData> chartData;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        public void SetChartData(global::System.Collections.Generic.List<global::Common.Util.Chart.ChartData> value) {
            // Keeps the caller's list itself rather than a copy, so later changes to it show
            // through GetChartData.
            chartData = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        public global::System.Collections.Generic.List<global::Common.Util.Chart.ChartData> GetChartData() {
            return this.chartData;
        }

    }
}
