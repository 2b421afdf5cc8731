/*
 * Computes Apollonian circle packings with Descartes' circle theorem, carrying every circle as a
 * tuple (x, y, curvature). solve and solveComplex produce both roots of the real and complex
 * Descartes equations by mapping a closure that holds the three inputs over a two-item list of
 * operations, sum then difference, so entry 0 is the plus root and entry 1 the minus root.
 * apollonianCircle and apollonianCircle2 turn a chosen pair of roots into a fourth tangent circle
 * by weighting centres with curvature and dividing the curvature back out. easyGap and hardGap
 * recurse into the gaps between tangent circles, tagging each new circle with its remaining step
 * count, and Packer.ApollonianGasket seeds those gaps with three equal circles inside an enclosing
 * one.
 */
using System;
using System.Numerics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using DoubleOperation = Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, double>>;
using ComplexOperation = Microsoft.FSharp.Core.FSharpFunc<System.Numerics.Complex, Microsoft.FSharp.Core.FSharpFunc<System.Numerics.Complex, System.Numerics.Complex>>;
using CircleList = Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.Tuple<double, double, double>, int>>;

public static class CirclePackingFullFs
{
    /// <summary>
    /// Returns [s + r, s − r] where s = a+b+c and r = 2√(ab+bc+ac). Example: a = b = c = 1 gives s
    /// = 3 and r ≈ 3.464, so the result is [6.464, −0.464]. If ab+bc+ac is negative, Math.Sqrt
    /// yields NaN in both entries.
    /// </summary>
    public static FSharpList<double> solve(double a, double b, double c)
    {
        FSharpFunc<DoubleOperation, double> t = new CurvatureCombiner(a, b, c);

        return ListModule.Map(t,
            FSharpList<DoubleOperation>.Cons(new DoubleSumClosure(),
            FSharpList<DoubleOperation>.Cons(new DoubleDifferenceClosure(),
            FSharpList<DoubleOperation>.Empty)));
    }

    /// <summary>
    /// Scales both parts of c by a. It weights a centre by its curvature and, with a set to the
    /// radius, undoes that weighting.
    /// </summary>
    public static Complex multComplex(double a, Complex c)
    {
        return new Complex(a * c.Real, a * c.Imaginary);
    }

    /// <summary>
    /// Has the same two-entry shape as solve, over curvature-weighted centres. Entry 0 is the sum
    /// plus twice the principal Complex.Sqrt of the pairwise products, and entry 1 is the sum minus
    /// it.
    /// </summary>
    public static FSharpList<Complex> solveComplex(Complex a, Complex b, Complex c)
    {
        FSharpFunc<ComplexOperation, Complex> t = new ComplexCurvatureClosure(a, b, c);

        return ListModule.Map(t,
            FSharpList<ComplexOperation>.Cons(new ComplexSumClosure(),
            FSharpList<ComplexOperation>.Cons(new ComplexDifferenceClosure(),
            FSharpList<ComplexOperation>.Empty)));
    }

    /// <summary>
    /// Map2 pairs entry 0 of both root lists, then entry 1 of both, giving two candidates: plus
    /// curvature with plus centre, and minus with minus. Callers that take Head get the plus pair.
    /// </summary>
    public static FSharpList<Tuple<double, double, double>> apollonianCircle(double x1, double y1, double k1, double x2, double y2, double k2, double x3, double y3, double k3)
    {
        Complex a = new Complex(x1, y1);
        Complex b = new Complex(x2, y2);
        Complex c = new Complex(x3, y3);
        // The complex Descartes relation works on each centre multiplied by its own curvature.
        Complex A = multComplex(k1, a);
        Complex B = multComplex(k2, b);
        Complex C = multComplex(k3, c);

        FSharpFunc<double, FSharpFunc<Complex, Tuple<double, double, double>>> place = new CirclePlacementClosure();
        return ListModule.Map2(place, solve(k1, k2, k3), solveComplex(A, B, C));
    }

    /// <summary>
    /// Unlike apollonianCircle, this pairs the plus curvature root with the index-1 (minus) complex
    /// root, a pairing that apollonianCircle never produces. hardGap relies on this pairing.
    /// </summary>
    public static Tuple<double, double, double> apollonianCircle2(double x1, double y1, double k1, double x2, double y2, double k2, double x3, double y3, double k3)
    {
        Complex a = new Complex(x1, y1);
        Complex b = new Complex(x2, y2);
        Complex c = new Complex(x3, y3);
        Complex A = multComplex(k1, a);
        Complex B = multComplex(k2, b);
        Complex C = multComplex(k3, c);

        double curvature = ListModule.Head(solve(k1, k2, k3));
        Complex weightedCenter = ListModule.Get(solveComplex(A, B, C), 1);

        // A zero curvature gives an infinite radius, and the coordinates come out non-finite.
        double radius = 1.0 / curvature;
        Complex posComplex = multComplex(radius, weightedCenter);
        return new Tuple<double, double, double>(posComplex.Real, posComplex.Imaginary, curvature);
    }

    /// <summary>
    /// Finds the plus-branch fourth circle a of three mutually tangent circles, emits it tagged
    /// steps−1, then recurses into the gaps (c1,c2,a), (c2,c3,a) and (c3,c1,a). The output is
    /// pre-order. The count follows T(n) = 1 + 3·T(n−1), so steps 1, 2 and 3 give 1, 4 and 13
    /// circles.
    /// </summary>
    public static CircleList easyGap(double c1_0, double c1_1, double c1_2, double c2_0, double c2_1, double c2_2, double c3_0, double c3_1, double c3_2, int steps)
    {
        // Only exactly 0 stops the recursion, so steps must not be negative.
        if (steps == 0)
        {
            return CircleList.Empty;
        }

        Tuple<double, double, double> a = ListModule.Head(apollonianCircle(c1_0, c1_1, c1_2, c2_0, c2_1, c2_2, c3_0, c3_1, c3_2));
        return ListModule.Append(CircleList.Cons(Tuple.Create(a, steps - 1), CircleList.Empty),
            ListModule.Append(easyGap(c1_0, c1_1, c1_2, c2_0, c2_1, c2_2, a.Item1, a.Item2, a.Item3, steps - 1),
            ListModule.Append(easyGap(c2_0, c2_1, c2_2, c3_0, c3_1, c3_2, a.Item1, a.Item2, a.Item3, steps - 1),
                              easyGap(c3_0, c3_1, c3_2, c1_0, c1_1, c1_2, a.Item1, a.Item2, a.Item3, steps - 1))));
    }

    /// <summary>
    /// Builds a chain of up to four circles a, b, c, d with apollonianCircle2, each tagged one step
    /// lower than the last. It fills the side gaps beside each chain circle with easyGap. The chain
    /// is unrolled to depth four, so for steps above 4 the extra depth goes only into the easyGap
    /// fills.
    /// </summary>
    public static CircleList hardGap(double c1_0, double c1_1, double c1_2, double c2_0, double c2_1, double c2_2, double c3_0, double c3_1, double c3_2, int steps)
    {
        if (steps == 0)
        {
            return CircleList.Empty;
        }

        Tuple<double, double, double> a = apollonianCircle2(c1_0, c1_1, c1_2, c2_0, c2_1, c2_2, c3_0, c3_1, c3_2);
        CircleList ap = CircleList.Cons(Tuple.Create(a, steps - 1), CircleList.Empty);
        // Both side gaps beside a get steps−1, so when steps is 1 they come back empty.
        CircleList ap2 = easyGap(c2_0, c2_1, c2_2, c3_0, c3_1, c3_2, a.Item1, a.Item2, a.Item3, steps - 1);
        CircleList ap3 = easyGap(c2_0, c2_1, c2_2, c1_0, c1_1, c1_2, a.Item1, a.Item2, a.Item3, steps - 1);
        CircleList afterA;
        // Each nested check ends the chain when the next tag would be 0, which matches easyGap's
        // base case.
        if (steps == 1)
        {
            afterA = CircleList.Empty;
        }
        else
        {
            // b fills the gap bounded by c1, c3 and a.
            Tuple<double, double, double> b = apollonianCircle2(c1_0, c1_1, c1_2, c3_0, c3_1, c3_2, a.Item1, a.Item2, a.Item3);
            CircleList bp = CircleList.Cons(Tuple.Create(b, steps - 2), CircleList.Empty);
            CircleList bp2 = easyGap(c3_0, c3_1, c3_2, a.Item1, a.Item2, a.Item3, b.Item1, b.Item2, b.Item3, steps - 2);
            CircleList bp3 = easyGap(c1_0, c1_1, c1_2, a.Item1, a.Item2, a.Item3, b.Item1, b.Item2, b.Item3, steps - 2);
            CircleList afterB;
            if (steps == 2)
            {
                afterB = CircleList.Empty;
            }
            else
            {
                // c continues the chain in the gap of c1, c3 and b.
                Tuple<double, double, double> c = apollonianCircle2(c1_0, c1_1, c1_2, c3_0, c3_1, c3_2, b.Item1, b.Item2, b.Item3);
                CircleList cp = CircleList.Cons(Tuple.Create(c, steps - 3), CircleList.Empty);
                CircleList cp2 = easyGap(c1_0, c1_1, c1_2, b.Item1, b.Item2, b.Item3, c.Item1, c.Item2, c.Item3, steps - 3);
                CircleList cp3 = easyGap(c1_0, c1_1, c1_2, c3_0, c3_1, c3_2, c.Item1, c.Item2, c.Item3, steps - 3);
                CircleList afterC;
                if (steps == 3)
                {
                    afterC = CircleList.Empty;
                }
                else
                {
                    // d, in the gap of c3, b and c, is the last chain circle.
                    Tuple<double, double, double> d = apollonianCircle2(c3_0, c3_1, c3_2, b.Item1, b.Item2, b.Item3, c.Item1, c.Item2, c.Item3);
                    CircleList dp = CircleList.Cons(Tuple.Create(d, steps - 4), CircleList.Empty);
                    CircleList dp2 = easyGap(c3_0, c3_1, c3_2, b.Item1, b.Item2, b.Item3, d.Item1, d.Item2, d.Item3, steps - 4);
                    CircleList dp3 = easyGap(b.Item1, b.Item2, b.Item3, c.Item1, c.Item2, c.Item3, d.Item1, d.Item2, d.Item3, steps - 4);
                    afterC = ListModule.Append(dp, ListModule.Append(dp2, dp3));
                }
                afterB = ListModule.Append(cp, ListModule.Append(cp2, ListModule.Append(cp3, afterC)));
            }
            afterA = ListModule.Append(bp, ListModule.Append(bp2, ListModule.Append(bp3, afterB)));
        }
        // The result order is a, its two fills, then the same groups for b, c and d.
        return ListModule.Append(ap, ListModule.Append(ap2, ListModule.Append(ap3, afterA)));
    }

    public class Packer
    {
        /// <summary>
        /// The gasket inside the enclosing circle of radius outerRad centred at (outerRad, outerRad),
        /// which is not returned: three equal inner circles tagged steps, the circle between them
        /// tagged steps−1, then every gap filled with steps−1. Placed so that the fixed root branches
        /// of the gap functions pick the circle inside each gap.
        /// </summary>
        public static CircleList ApollonianGasket(double outerRad, int steps)
        {
            // The enclosing circle gets negative curvature because the other circles touch it from
            // inside.
            double k0 = -1.0 / outerRad;
            // Three equal mutually tangent circles of radius r inside radius R satisfy R = r(1 +
            // 2/√3), so k = 1/r. Example: R = 1 gives k ≈ 2.1547 and r ≈ 0.4641.
            double k = (1.0 + 2.0 / Math.Sqrt(3.0)) / outerRad;
            // d = R − r is the distance from the outer centre to each inner centre; for R = 1 it
            // is ≈ 0.5359.
            double d = outerRad - 1.0 / k;
            // The inner centres sit at 90°, 210° and 330° around (R, R), with dx = d·cos 30°. For
            // R = 1, dx ≈ 0.4641 = r, so left and right touch.
            double dx = d * Math.Sqrt(3.0) / 2.0;
            Tuple<double, double, double> top = Tuple.Create(outerRad, outerRad + d, k);
            Tuple<double, double, double> left = Tuple.Create(outerRad - dx, outerRad - d / 2.0, k);
            Tuple<double, double, double> right = Tuple.Create(outerRad + dx, outerRad - d / 2.0, k);
            // m is the plus root, with curvature 3k + 2√3·k ≈ 6.46k: the small circle between the
            // three.
            Tuple<double, double, double> m = ListModule.Head(apollonianCircle(top.Item1, top.Item2, k, left.Item1, left.Item2, k, right.Item1, right.Item2, k));

            CircleList inner = ListModule.OfArray(new[] { Tuple.Create(top, steps), Tuple.Create(left, steps), Tuple.Create(right, steps), Tuple.Create(m, steps - 1) });
            // The six gaps are three around m, then the three regions between pairs of inner
            // circles and the enclosing circle, the last handled by hardGap. Each call receives
            // steps − 1, so steps must be at least 1.
            return ListModule.Concat(new[] { inner,
                easyGap(top.Item1, top.Item2, k, left.Item1, left.Item2, k, m.Item1, m.Item2, m.Item3, steps - 1),
                easyGap(left.Item1, left.Item2, k, right.Item1, right.Item2, k, m.Item1, m.Item2, m.Item3, steps - 1),
                easyGap(right.Item1, right.Item2, k, top.Item1, top.Item2, k, m.Item1, m.Item2, m.Item3, steps - 1),
                easyGap(left.Item1, left.Item2, k, right.Item1, right.Item2, k, outerRad, outerRad, k0, steps - 1),
                easyGap(right.Item1, right.Item2, k, top.Item1, top.Item2, k, outerRad, outerRad, k0, steps - 1),
                hardGap(left.Item1, left.Item2, k, top.Item1, top.Item2, k, outerRad, outerRad, k0, steps - 1) });
        }
    }

    /// <summary>
    /// Applied to a two-argument operation, it passes the curvature sum and twice the square root
    /// of the pairwise product sum. The operation decides the sign of the Descartes root.
    /// </summary>
    [Serializable]
    internal class CurvatureCombiner : FSharpFunc<DoubleOperation, double>
    {
        public double Curvature1;
        public double Curvature2;
        public double Curvature3;

        internal CurvatureCombiner(double a, double b, double c)
        {
            Curvature1 = a;
            Curvature2 = b;
            Curvature3 = c;
        }

        public override double Invoke(DoubleOperation f)
        {
            return FSharpFunc<double, double>.InvokeFast(f,
                Curvature1 + Curvature2 + Curvature3,
                2.0 * Math.Sqrt(Curvature1 * Curvature2 + Curvature2 * Curvature3 + Curvature1 * Curvature3));
        }
    }

    /// <summary>
    /// Gives the plus branch, entry 0 of solve's result.
    /// </summary>
    [Serializable]
    internal class DoubleSumClosure : OptimizedClosures.FSharpFunc<double, double, double>
    {
        internal DoubleSumClosure()
        {
        }

        public override double Invoke(double x, double y)
        {
            return x + y;
        }
    }

    /// <summary>
    /// Gives the minus branch, entry 1 of solve's result.
    /// </summary>
    [Serializable]
    internal class DoubleDifferenceClosure : OptimizedClosures.FSharpFunc<double, double, double>
    {
        internal DoubleDifferenceClosure()
        {
        }

        public override double Invoke(double x, double y)
        {
            return x - y;
        }
    }

    /// <summary>
    /// The complex counterpart of CurvatureCombiner over weighted centres. Because Complex.Sqrt
    /// returns the principal root, that branch decides which candidate centre is the plus entry.
    /// </summary>
    [Serializable]
    internal class ComplexCurvatureClosure : FSharpFunc<ComplexOperation, Complex>
    {
        public Complex WeightedCenter1;
        public Complex WeightedCenter2;
        public Complex WeightedCenter3;

        internal ComplexCurvatureClosure(Complex a, Complex b, Complex c)
        {
            WeightedCenter1 = a;
            WeightedCenter2 = b;
            WeightedCenter3 = c;
        }

        public override Complex Invoke(ComplexOperation f)
        {
            return FSharpFunc<Complex, Complex>.InvokeFast(f,
                WeightedCenter1 + WeightedCenter2 + WeightedCenter3,
                multComplex(2.0, Complex.Sqrt(WeightedCenter1 * WeightedCenter2 + (WeightedCenter2 * WeightedCenter3) + (WeightedCenter1 * WeightedCenter3))));
        }
    }

    /// <summary>
    /// Gives entry 0 of solveComplex's result.
    /// </summary>
    [Serializable]
    internal class ComplexSumClosure : OptimizedClosures.FSharpFunc<Complex, Complex, Complex>
    {
        internal ComplexSumClosure()
        {
        }

        public override Complex Invoke(Complex x, Complex y)
        {
            return x + y;
        }
    }

    /// <summary>
    /// Gives entry 1 of solveComplex's result.
    /// </summary>
    [Serializable]
    internal class ComplexDifferenceClosure : OptimizedClosures.FSharpFunc<Complex, Complex, Complex>
    {
        internal ComplexDifferenceClosure()
        {
        }

        public override Complex Invoke(Complex x, Complex y)
        {
            return x - y;
        }
    }

    /// <summary>
    /// Turns a (curvature, weighted centre) pair back into (x, y, curvature) by multiplying the
    /// centre by the radius 1/curvature.
    /// </summary>
    [Serializable]
    internal class CirclePlacementClosure : OptimizedClosures.FSharpFunc<double, Complex, Tuple<double, double, double>>
    {
        internal CirclePlacementClosure()
        {
        }

        public override Tuple<double, double, double> Invoke(double cur, Complex weightedCenter)
        {
            double radius = 1.0 / cur;
            Complex center = multComplex(radius, weightedCenter);
            return new Tuple<double, double, double>(center.Real, center.Imaginary, cur);
        }
    }
}
