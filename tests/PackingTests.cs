/*
 * Exercises the packing web API and the geometry functions behind it with xUnit facts. HTTP
 * requests go through an in-memory HttpServer built by the same Register method the application
 * uses, so routing and formatter settings are checked without hosting. Responses are parsed as
 * JSON arrays and checked for exact property names and order. Other facts call the circle and
 * sphere functions directly and pin counts, depth tags and radii. Several facts set the static
 * sphere settings (clans, minRad, maxGen) first, so each sets what it relies on instead of
 * inheriting a value from an earlier fact.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using FsWeb;
using Newtonsoft.Json.Linq;
using Xunit;

// One class: the sphere settings are shared statics, so these tests must not run in parallel.
public class PackingTests
{
    /// <summary>
    /// Builds a fresh configuration for every request, so no route or formatter state carries over
    /// between calls; .Result blocks until the in-memory response is ready.
    /// </summary>
    static HttpResponseMessage Get(string path)
    {
        HttpConfiguration config = new HttpConfiguration();
        WebApiApplication.Register(config);
        HttpClient client = new HttpClient(new HttpServer(config));
        // A browser-like Accept header must still get JSON.
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
        // The route template api/{controller}/{rad}/{steps} takes rad and steps from the last two
        // segments, so api/circles/1/3 means rad 1 and steps 3.
        return client.GetAsync("http://localhost/" + path).Result;
    }

    /// <summary>
    /// Requires status 200, then checks that each object's property names equal keys in exactly
    /// that order, so a renamed, extra or reordered property fails; an empty array passes the name
    /// check.
    /// </summary>
    static JObject[] GetArray(string path, params string[] keys)
    {
        HttpResponseMessage response = Get(path);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        JObject[] items = JArray.Parse(response.Content.ReadAsStringAsync().Result).Cast<JObject>().ToArray();
        Assert.All(items, item => Assert.Equal(keys, item.Properties().Select(p => p.Name)));
        return items;
    }

    [Fact]
    public void CirclesEndpointAnswersTheGasketAsJson()
    {
        // With radius 1 and 3 steps the gasket is expected to hold 28 circles, tagged with levels
        // 0 through 3.
        JObject[] circles = GetArray("api/circles/1/3", "X", "Y", "Curvature", "Level");
        Assert.Equal(28, circles.Length);
        Assert.Equal(new[] { 0, 1, 2, 3 }, circles.Select(c => (int)c["Level"]).Distinct().OrderBy(l => l));
        // Each circle must fit inside the radius-1 circle centred at (1,1): centre distance plus
        // radius 1/Curvature must be at most 1, allowing 1e-9 for rounding.
        Assert.All(circles, c => Assert.True(Math.Sqrt(Math.Pow((double)c["X"] - 1, 2) + Math.Pow((double)c["Y"] - 1, 2)) + 1 / (double)c["Curvature"] <= 1 + 1e-9));
        // A non-numeric steps segment must produce 400.
        Assert.Equal(HttpStatusCode.BadRequest, Get("api/circles/1/abc").StatusCode);
    }

    [Fact]
    public void SpheresEndpointAnswersThePackingAsJson()
    {
        JObject[] spheres = GetArray("api/spheres/1/2", "X", "Y", "Z", "Radius", "Level");
        Assert.Equal(29, spheres.Length);
        Assert.Equal(new[] { 1, 2, 3 }, spheres.Select(s => (int)s["Level"]).Distinct().OrderBy(l => l));
        // 1/(1+√1.5) ≈ 0.4495 is the radius of four equal, mutually touching spheres inside a unit
        // sphere, checked to 12 places.
        Assert.Equal(1 / (1 + Math.Sqrt(1.5)), spheres.Max(s => (double)s["Radius"]), 12);
    }

    [Fact]
    public void DescartesRootsPairCurvaturesAndCentresBySign()
    {
        // Descartes' theorem gives k1+k2+k3 ± 2√(k1k2+k2k3+k3k1); for 1, 1, 1 that is 3 ± 2√3,
        // with the plus root first.
        Assert.Equal(new[] { 3 + 2 * Math.Sqrt(3), 3 - 2 * Math.Sqrt(3) }, CirclePackingFullFs.solve(1, 1, 1));
        // Two circles of radius 1/2 inside the unit circle: the gaps above and below hold circles of curvature 3.
        var both = CirclePackingFullFs.apollonianCircle(0, 0, -1, 0.5, 0, 2, -0.5, 0, 2);
        // Curvature 3 means radius 1/3, and the centre (0, 2/3) lies 1 − 1/3 from the origin.
        // Values are rounded to 12 places to absorb floating-point error.
        Assert.Equal(new[] { 0, 2.0 / 3, 3, 0, -2.0 / 3, 3 }.Select(v => Math.Round(v, 12)), both.SelectMany(c => new[] { c.Item1, c.Item2, c.Item3 }).Select(v => Math.Round(v, 12)));
        // The second variant is expected to return only the lower circle, at (0, −2/3).
        var crossed = CirclePackingFullFs.apollonianCircle2(0, 0, -1, 0.5, 0, 2, -0.5, 0, 2);
        Assert.Equal(Tuple.Create(0.0, Math.Round(-2.0 / 3, 12), 3.0), Tuple.Create(Math.Round(crossed.Item1, 12), Math.Round(crossed.Item2, 12), crossed.Item3));
    }

    [Fact]
    public void GapsTagEachCircleWithItsRemainingDepth()
    {
        var easy = CirclePackingFullFs.easyGap(0, 0, -1, 0.5, 0, 2, -0.5, 0, 2, 3);
        // Item2 falls from 2 to 0 as the recursion descends from depth 3.
        Assert.Equal(new[] { 2, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 }, easy.Select(c => c.Item2));
        Assert.Empty(CirclePackingFullFs.easyGap(0, 0, -1, 0.5, 0, 2, -0.5, 0, 2, 0));
        // The hard gap's own chain is unrolled to four circles (a..d): no circle gets a negative depth, and nothing lies past d.
        Assert.Equal(new[] { 0 }, CirclePackingFullFs.hardGap(0.5, 0, 2, -0.5, 0, 2, 0, 0, -1, 1).Select(c => c.Item2));
        Assert.Equal(new[] { 1, 0, 0, 0 }, CirclePackingFullFs.hardGap(0.5, 0, 2, -0.5, 0, 2, 0, 0, -1, 2).Select(c => c.Item2));
        var deep = CirclePackingFullFs.hardGap(0.5, 0, 2, -0.5, 0, 2, 0, 0, -1, 6);
        // Depth 6 yields 360 circles, and none is tagged below 0.
        Assert.Equal(360, deep.Length);
        Assert.Equal(0, deep.Min(c => c.Item2));
    }

    [Fact]
    public void DrawAppliesMinRadiusAndRootRules()
    {
        // These statics are shared with the other facts, so they are reset here.
        SpherePackingInversionFs.clans = false;
        SpherePackingInversionFs.minRad = 0.5;
        // The same arguments that give one sphere at minRad 0.01 give none at 0.5.
        Assert.Empty(SpherePackingInversionFs.draw(0, 1, 0, 1, 0, 0, 0));
        SpherePackingInversionFs.minRad = 0.01;
        Assert.Equal(1, SpherePackingInversionFs.draw(0, 1, 0, 1, 0, 0, 0).Single().Item2);
        Assert.Empty(SpherePackingInversionFs.draw(0, 0, 1, 0, 0, 0, 0));
        Assert.Empty(SpherePackingInversionFs.draw(-1, 1, 0, 1, 0, 0, 0));
        Assert.Equal(2, SpherePackingInversionFs.draw(1, 0, 1, 0, 0, 0, 0).Single().Item2);
    }

    [Fact]
    public void ClansTagSpheresByClan()
    {
        // The asserts tie 2 to maxGen, 0.05 to the smallest allowed radius and true to clans,
        // which stay set afterwards.
        var spheres = SpherePackingInversionFs.Packer.ApollonianGasket(2, 0.05, true);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, spheres.Select(s => s.Item2).Distinct().OrderBy(t => t));
        Assert.True(spheres.Min(s => s.Item1.Item4) >= 0.05);
        Assert.Equal(2, SpherePackingInversionFs.maxGen);
        Assert.True(SpherePackingInversionFs.clans);
    }

    [Fact]
    public void GeneratePrunesMirrorBranchesAndStopsAtMaxGen()
    {
        SpherePackingInversionFs.clans = false;
        SpherePackingInversionFs.minRad = 0.01;
        SpherePackingInversionFs.maxGen = 1;
        // Raising maxGen from 1 to 2 raises the result count from 1 to 5.
        Assert.Single(SpherePackingInversionFs.generate(1, 0, 0, 1, 0, 0, 0, 0));
        SpherePackingInversionFs.maxGen = 2;
        Assert.Equal(5, SpherePackingInversionFs.generate(1, 0, 0, 1, 0, 0, 0, 0).Length);
        // Reflecting back to the enclosing sphere is pruned; ties go to the lower index.
        Assert.Empty(SpherePackingInversionFs.generate(2, 0, 0, -1, 1, 1, 1, 1));
        SpherePackingInversionFs.minRad = 0;
        // minRad 0 keeps radius filtering from hiding which branch the pruning keeps.
        Assert.Single(SpherePackingInversionFs.generate(2, 1, 0, 1, -2, 10, 10, 10));
        Assert.Empty(SpherePackingInversionFs.generate(2, 1, 1, -2, 1, 10, 10, 10));
    }
}
