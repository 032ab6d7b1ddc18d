namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 与交通点
    /// </summary>
    public class TrafficPointModel
    {
        /// <summary>
        /// 交通点
        /// </summary>
        public int TrafficPoint { get; set; }

        /// <summary>
        /// 交通区
        /// </summary>
        public int TrafficArea { get; set; }
    }
}
