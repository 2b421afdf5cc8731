/*
 * Recursively builds a packing as an F# list of (four values, generation) pairs from a
 * five-coefficient state. generate pivots the coefficients on index i, prunes unless that pivot is
 * the first minimum, emits what draw returns, and while below maxGen recurses through
 * ChildGenerator on the other indices. The properties write shared PackingDefaults fields, so
 * setting them affects every later call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Packing.Internal;

// http://en.wikipedia.org/wiki/Apollonian_gasket
public static partial class SpherePackingInversionFs
{
    public static double minRad
    {
        get { return PackingDefaults.DefaultMinRad; }
        set { PackingDefaults.DefaultMinRad = value; }
    }

    public static int maxGen
    {
        get { return PackingDefaults.DefaultMaxGen; }
        set { PackingDefaults.DefaultMaxGen = value; }
    }

    public static bool clans
    {
        get { return PackingDefaults.DefaultClans; }
        set { PackingDefaults.DefaultClans = value; }
    }

    /// <summary>
    /// Pivots on coefficient i: item i becomes the negated i-th coefficient, any other item becomes
    /// the i-th coefficient plus itemVal; e.g. i=0 with A..E = 1,2,3,4,5 gives -1,3,4,5,6.
    /// </summary>
    public static double generateItem(int item, double itemVal, int i, double A, double B, double C, double D, double E)
    {
        switch (i)
        {
            case 0:
                return item != i ? A + itemVal : -A;
            case 1:
                return item != i ? B + itemVal : -B;
            case 2:
                return item != i ? C + itemVal : -C;
            case 3:
                return item != i ? D + itemVal : -D;
            default:
                return item != i ? E + itemVal : -E;
        }
    }

    // generate an Apollonian gasket
    public static FSharpList<Tuple<Tuple<double, double, double, double>, int>> generate(int generation, int clan, int i, double A, double B, double C, double D, double E)
    {
        double num1 = generateItem(0, A, i, A, B, C, D, E);
        double num2 = generateItem(1, B, i, A, B, C, D, E);
        double num3 = generateItem(2, C, i, A, B, C, D, E);
        double num4 = generateItem(3, D, i, A, B, C, D, E);
        double num5 = generateItem(4, E, i, A, B, C, D, E);
        // Keeps the branch only when the pivot is the first minimum: an earlier entry that is
        // equal or smaller skips it, a later entry skips it only if strictly smaller, so among
        // tied minima only the lowest index survives.
        bool skip0 = i == 0 && (num2 < num1 || num3 < num1 || num4 < num1 || num5 < num1);
        bool skip1 = skip0 || i == 1 && (num1 <= num2 || num3 < num2 || num4 < num2 || num5 < num2);
        bool skip2 = skip1 || i == 2 && (num1 <= num3 || num2 <= num3 || num4 < num3 || num5 < num3);
        bool skip3 = skip2 || i == 3 && (num1 <= num4 || num2 <= num4 || num3 <= num4 || num5 < num4);
        bool skip4 = skip3 || i == 4 && (num1 <= num5 || num2 <= num5 || num3 <= num5 || num4 <= num5);
        if (skip4)
            return ListModule.Empty<Tuple<Tuple<double, double, double, double>, int>>();
        // An empty result from draw cuts off this branch together with all its descendants.
        FSharpList<Tuple<Tuple<double, double, double, double>, int>> list1 = draw(generation, clan, num1, num2, num3, num4, num5);
        if (list1.IsEmpty)
            return ListModule.Empty<Tuple<Tuple<double, double, double, double>, int>>();
        FSharpList<Tuple<Tuple<double, double, double, double>, int>> tail;
        // Children cover indices 0 to 4 inclusive, and ChildGenerator returns nothing for j == i
        // so the same pivot is never applied twice in a row; at maxGen recursion stops.
        if (generation < maxGen)
            tail = ListModule.Concat(ListModule.Map(new ChildGenerator(generation, clan, i, num1, num2, num3, num4, num5), SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, 4)))));
        else
            tail = ListModule.Empty<Tuple<Tuple<double, double, double, double>, int>>();
        // Pre-order: this node's drawn items precede its descendants, which follow in index order.
        return Operators.op_Append(list1, tail);
    }

    /// <summary>
    /// Closure for ListModule.Map carrying the parent's generation, clan, pivot index and five
    /// coefficients into each child call.
    /// </summary>
    internal class ChildGenerator : FSharpFunc<int, FSharpList<Tuple<Tuple<double, double, double, double>, int>>>
    {
        public int generation;
        public int clan;
        public int SkipIndex;
        public double CoefficientA;
        public double CoefficientB;
        public double CoefficientC;
        public double CoefficientD;
        public double CoefficientE;

        internal ChildGenerator(int generation, int clan, int skipIndex, double a, double b, double c, double d, double e)
        {
            this.generation = generation;
            this.clan = clan;
            SkipIndex = skipIndex;
            CoefficientA = a;
            CoefficientB = b;
            CoefficientC = c;
            CoefficientD = d;
            CoefficientE = e;
        }

        public override FSharpList<Tuple<Tuple<double, double, double, double>, int>> Invoke(int j)
        {
            if (j != SkipIndex)
                return generate(generation + 1, clan, j, CoefficientA, CoefficientB, CoefficientC, CoefficientD, CoefficientE);
            return ListModule.Empty<Tuple<Tuple<double, double, double, double>, int>>();
        }
    }
}
