/*
 * Converts one sphere packing result ((four values), generation) into a Sphere, multiplying all
 * four values by the rad given at construction and passing the generation unchanged; as an
 * FSharpFunc it plugs straight into ListModule.Map.
 */
using System;
using FsWeb.Controllers;
using Microsoft.FSharp.Core;

namespace Packing.Internal
{
    internal static class SphereFactory
    {
        internal class SphereMapper : FSharpFunc<Tuple<Tuple<double, double, double, double>, int>, Sphere>
        {
            public double rad;

            internal SphereMapper(double rad)
            {
                this.rad = rad;
            }

            public override Sphere Invoke(Tuple<Tuple<double, double, double, double>, int> tupledArg)
            {
                Tuple<double, double, double, double> coords = tupledArg.Item1;
                int generation = tupledArg.Item2;
                return new Sphere(coords.Item1 * rad, coords.Item2 * rad, coords.Item3 * rad, coords.Item4 * rad, generation);
            }
        }
    }
}
