using System;
using System.Net.Http;
using System.Web.Http;

namespace FsWeb.Controllers {
    /// <summary>
    /// Sphere result: centre, radius and recursion level.
    /// </summary>
    [Serializable]
    public class Sphere {
        public double X { set; get; }
        public double Y { set; get; }
        public double Z { set; get; }
        public double Radius { set; get; }
        public int Level { set; get; }
    }
}
