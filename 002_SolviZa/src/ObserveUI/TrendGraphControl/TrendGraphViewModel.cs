using System.Collections.Generic;

namespace SolviZa.ObserveUI.TrendGraphControl
{
    /// <summary>
    /// Points for one trend series; each point carries the resolution it was sampled at alongside
    /// its X and Y.
    /// </summary>
    class TrendCollection : List<TrendPoint>
    {
        public void AddXY(double x, double y, int resolution)
        {
            this.Add(new TrendPoint(x, y, resolution));
        }
    }

    class TrendPoint
    {
        private double _x; 
        private double _y; 
        private int _res;

        public TrendPoint(double x, double y, int res)
        {
            _x = x;
            _y = y;
            _res = res;
        }

        /// <summary>
        /// Replaces X and Y only; the resolution set at construction is kept.
        /// </summary>
        public void AddXY(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double XValue
        {
            get { return _x; }
            set { _x = value; }
        }

        public double YValue
        {
            get { return _y; }
            set { _y = value; }
        }

         public int Resolution
        {
            get { return _res; }
            set { _res = value; }
        }
    }
}
