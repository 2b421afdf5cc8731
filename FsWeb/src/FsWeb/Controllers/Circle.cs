/*
 * A serializable record of one circle: centre coordinates, curvature and an integer level, all set
 * by the constructor and publicly settable afterwards.
 */
using System;
using System.Net.Http;
using System.Web.Http;

namespace FsWeb.Controllers {
    [Serializable]
    public class Circle {
        public Circle(double x, double y, double curvature, int level) {
            X = x;
            Y = y;
            Curvature = curvature;
            Level = level;
        }

        public double X { set; get; }
        public double Y { set; get; }
        public double Curvature { set; get; }
        public int Level { set; get; }
    }
}
