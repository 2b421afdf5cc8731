/*
 * Converts one packing result of the form ((a, b, c), generation) into a Circle, passing the three
 * values and the generation in order; deriving from FSharpFunc lets ListModule.Map call it
 * directly.
 */
using System;
using FsWeb.Controllers;
using Microsoft.FSharp.Core;

namespace Packing.Internal
{
    internal static class CircleFactory
    {
        internal class CircleMapper : FSharpFunc<Tuple<Tuple<double, double, double>, int>, Circle>
        {
            internal CircleMapper()
            {
            }

            public override Circle Invoke(Tuple<Tuple<double, double, double>, int> tupledArg)
            {
                Tuple<double, double, double> coords = tupledArg.Item1;
                int generation = tupledArg.Item2;
                return new Circle(coords.Item1, coords.Item2, coords.Item3, generation);
            }
        }
    }
}
