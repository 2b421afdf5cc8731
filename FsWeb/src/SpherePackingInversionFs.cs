/*
 * Builds a list of spheres, each a center x, y, z and a radius tagged with a group number, by
 * reflecting five-component vectors recursively. Packer.ApollonianGasket writes the depth limit,
 * radius cutoff and grouping mode into static settings, then starts one search from each unit
 * vector. generate reflects a vector through one index, filters it, turns it into a sphere with
 * draw, and recurses through ChildGenerator over the other indices.
 */
using System;
using System.Linq;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Config
{
  /// <summary>
  /// Shared by draw and generate; ApollonianGasket overwrites the first three on each call.
  /// </summary>
  internal static class SettingsStore
  {
    internal static double MinRadius;
    internal static int MaxGenerations;
    internal static bool UseClans;
    internal static int Spare;

    static SettingsStore()
    {
      MinRadius = 0.01;
      MaxGenerations = 6;
      UseClans = false;
    }
  }
}

public static partial class SpherePackingInversionFs
{
  public static double minRad { get { return Config.SettingsStore.MinRadius; } set { Config.SettingsStore.MinRadius = value; } }
  public static int maxGen { get { return Config.SettingsStore.MaxGenerations; } set { Config.SettingsStore.MaxGenerations = value; } }
  public static bool clans { get { return Config.SettingsStore.UseClans; } set { Config.SettingsStore.UseClans = value; } }

  /// <summary>
  /// The radius is 1/|t - w| and the center is (px, py, pz) times the radius. For b = 1 alone, w =
  /// -1 and t ≈ 1.2247, so the radius is about 0.4495; for a = 1 alone, w = 1 and t = 0, giving
  /// radius 1 at the origin.
  /// </summary>
  public static FSharpList<Tuple<Tuple<double, double, double, double>, int>> draw(int generation, int clan, double a, double b, double c, double d, double e)
  {
    double halfSqrt2 = Math.Sqrt(2.0) / 2.0;
    double px = (-b + c + d - e) * halfSqrt2;
    double py = (b - c + d - e) * halfSqrt2;
    double pz = (b + c - d - e) * halfSqrt2;
    double w = a - b - c - d - e;
    double t = (b + c + d + e) * Math.Sqrt(6.0) / 2.0;
    double radius;
    if ((t - w) > 0.0) radius = 1.0 / (t - w); else radius = 1.0 / (w - t);
    double cx = px * radius;
    double cy = py * radius;
    double cz = pz * radius;
    // An empty list here ends the branch in generate.
    if (radius < minRad) return FSharpList<Tuple<Tuple<double, double, double, double>, int>>.Empty;
    bool isRoot = (generation == 0) && (clan == 0);
    // Generation 0 with clan 0 and any negative generation produce no entry.
    bool stop = (generation < 0) || isRoot;
    int group;
    // Without clans, spheres drawn at generation 0 get group 1.
    if (clans) group = clan; else group = (generation + 1);
    if (stop) return FSharpList<Tuple<Tuple<double, double, double, double>, int>>.Empty;
    return ListModule.OfArray(new[] { Tuple.Create(Tuple.Create(cx, cy, cz, radius), group) });
  }

  /// <summary>
  /// Returns component item of the vector reflected through index i: negated when item equals i,
  /// otherwise plus component i. For i = 1 and (0,1,0,0,0) the results are (1,-1,1,1,1).
  /// </summary>
  public static double generateItem(int item, double itemVal, int i, double a, double b, double c, double d, double e)
  {
    switch (i)
    {
      case 0: if (((item == i))) return -a; else return (a + itemVal);
      case 1: if (((item == i))) return -b; else return (b + itemVal);
      case 2: if (((item == i))) return -c; else return (c + itemVal);
      case 3: if (((item == i))) return -d; else return (d + itemVal);
      default: if (((item == i))) return -e; else return (e + itemVal);
    }
  }

  public static FSharpList<Tuple<Tuple<double, double, double, double>, int>> generate(int generation, int clan, int i, double a, double b, double c, double d, double e)
  {
    double v0 = generateItem(0, a, i, a, b, c, d, e);
    double v1 = generateItem(1, b, i, a, b, c, d, e);
    double v2 = generateItem(2, c, i, a, b, c, d, e);
    double v3 = generateItem(3, d, i, a, b, c, d, e);
    double v4 = generateItem(4, e, i, a, b, c, d, e);
    bool skip0;
    // Only the test for index i can fire; later flags just carry an earlier true. The vector is
    // kept only if v_i is below every earlier component and no greater than any later one, as for
    // (1,-1,1,1,1) with i = 1.
    if ((i == 0)) skip0 = (v1 < v0) || (v2 < v0) || (v3 < v0) || (v4 < v0); else skip0 = false;
    bool skip1;
    if (skip0) skip1 = true; else if ((i == 1)) skip1 = (v0 <= v1) || (v2 < v1) || (v3 < v1) || (v4 < v1); else skip1 = false;
    bool skip2;
    if (skip1) skip2 = true; else if ((i == 2)) skip2 = (v0 <= v2) || (v1 <= v2) || (v3 < v2) || (v4 < v2); else skip2 = false;
    bool skip3;
    if (skip2) skip3 = true; else if ((i == 3)) skip3 = (v0 <= v3) || (v1 <= v3) || (v2 <= v3) || (v4 < v3); else skip3 = false;
    bool skip4;
    if (skip3) skip4 = true; else if ((i == 4)) skip4 = (v0 <= v4) || (v1 <= v4) || (v2 <= v4) || (v3 <= v4); else skip4 = false;
    if (skip4) return FSharpList<Tuple<Tuple<double, double, double, double>, int>>.Empty;
    FSharpList<Tuple<Tuple<double, double, double, double>, int>> term = draw(generation, clan, v0, v1, v2, v3, v4);
    // An empty sphere prunes the whole subtree beneath it.
    if (term.IsEmpty) return FSharpList<Tuple<Tuple<double, double, double, double>, int>>.Empty;
    FSharpList<Tuple<Tuple<double, double, double, double>, int>> children;
    // RangeInt32(0, 1, 4) yields 0 to 4 inclusive; the children's lists are appended after this
    // sphere.
    if ((generation >= maxGen)) children = FSharpList<Tuple<Tuple<double, double, double, double>, int>>.Empty;
    else children = ListModule.Concat(ListModule.Map(new ChildGenerator(generation, clan, i, v0, v1, v2, v3, v4), ListModule.OfSeq(Operators.OperatorIntrinsics.RangeInt32(0, 1, 4))));
    return Operators.op_Append(term, children);
  }

  public class Packer
  {
    /// <summary>
    /// Sets the shared settings, then draws each of the five unit vectors e0..e4 (e0 is the
    /// enclosing unit sphere, e1..e4 the four equal spheres inside it) and generates the rest of
    /// its clan by reflecting it through its own index.
    /// </summary>
    public static FSharpList<Tuple<Tuple<double, double, double, double>, int>> ApollonianGasket(int steps, double minR, bool cl)
    {
      // Must precede the calls below, which read these settings.
      maxGen = steps;
      minRad = minR;
      clans = cl;
      // Slot 2k holds the generation-0 sphere of unit vector k, slot 2k+1 the tree grown by
      // reflecting it through k.
      FSharpList<Tuple<Tuple<double, double, double, double>, int>>[] parts = new FSharpList<Tuple<Tuple<double, double, double, double>, int>>[10];
      for (int k = 0; k < 5; k++)
      {
        double a = (k == 0) ? 1.0 : 0.0;
        double b = (k == 1) ? 1.0 : 0.0;
        double c = (k == 2) ? 1.0 : 0.0;
        double d = (k == 3) ? 1.0 : 0.0;
        double e = (k == 4) ? 1.0 : 0.0;
        parts[2 * k] = draw(0, k, a, b, c, d, e);
        // For k = 0 the reflection gives (-1,1,1,1,1), kept because -1 is the minimum.
        parts[2 * k + 1] = generate(1, k, k, a, b, c, d, e);
      }
      return ListModule.Concat(parts);
    }
  }

  /// <summary>
  /// Holds a reflected vector and the index it was reflected through, so generate can map over
  /// indices 0 to 4.
  /// </summary>
  [Serializable]
  internal class ChildGenerator : FSharpFunc<int, FSharpList<Tuple<Tuple<double, double, double, double>, int>>>
  {
    public int generation;
    public int clan;
    public int ExcludedIndex;
    public double Component1;
    public double Component2;
    public double Component3;
    public double Component4;
    public double Component5;

    internal ChildGenerator(int generation, int clan, int excludedIndex, double component1, double component2, double component3, double component4, double component5)
    {
      this.generation = generation;
      this.clan = clan;
      this.ExcludedIndex = excludedIndex;
      this.Component1 = component1;
      this.Component2 = component2;
      this.Component3 = component3;
      this.Component4 = component4;
      this.Component5 = component5;
    }

    public override FSharpList<Tuple<Tuple<double, double, double, double>, int>> Invoke(int j)
    {
      // Reflecting twice through the same index returns the original vector, so that index yields
      // nothing; the others recurse one generation deeper.
      if ((j != ExcludedIndex)) return SpherePackingInversionFs.generate((generation + 1), clan, j, Component1, Component2, Component3, Component4, Component5);
      else
      return FSharpList<Tuple<Tuple<double, double, double, double>, int>>.Empty;
    }
  }
}
