/*
 * A serializable record of one sphere: three centre coordinates, a radius and an integer level,
 * all set by the constructor and publicly settable afterwards. Unlike Circle, it stores a radius
 * rather than a curvature.
 */
using System;
using System.Net.Http;
using System.Web.Http;

namespace FsWeb.Controllers {
    [Serializable]
    public class Sphere {
        public Sphere(double x, double y, double z, double radius, int level) {
            X = x;
            Y = y;
            Z = z;
            Radius = radius;
            Level = level;
        }

        public double X { set; get; }
        public double Y { set; get; }
        public double Z { set; get; }
        public double Radius { set; get; }
        public int Level { set; get; }
    }
}
