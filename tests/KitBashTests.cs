/*
 * Loads the KitBash scene, where a director builds a robot from kit parts sorted into seven
 * containers and places them on raycast hits. The robot walks with IK feet, and the scene writes
 * screenshots. Tests read part and file counts from the returned status string, list the
 * screenshot folder, and reach fields such as "hits" and "screenshotCount" through Engine. "tap r"
 * rebuilds the robot and takes a screenshot pass, F9 captures the main camera, and StepHipData is
 * built directly to check which foot each step moves.
 */
using System.IO;
using System.Linq;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

public class KitBashTests
{
    /// <summary>
    /// The expected containers under Body/KitBash, compared against the child names in exactly this
    /// order.
    /// </summary>
    static readonly string[] Containers = { "Stompers", "Legs", "Hips", "Vacuums", "Thrusters", "Drone Blades", "Eyes" };

    /// <summary>
    /// The names are sorted, so the comparisons do not depend on the order the file system lists
    /// them in.
    /// </summary>
    static string[] Files() => Directory.GetFiles(SceneBuilder.ScreenshotFolder).Select(Path.GetFileName).OrderBy(f => f).ToArray();

    [Fact]
    public void KitBashBuildsARobotAndTakesItsScreenshots()
    {
        Scene.Load("KitBash");
        var status = Scene.Run("frames 1");
        // One frame after loading, the robot is built with these counts per container and no
        // screenshot has been taken yet.
        Assert.Contains("parts=Stompers:2,Legs:4,Hips:4,Vacuums:2,Thrusters:4,Drone Blades:4,Eyes:1 files=0", status);
        var robot = Scene.Find("Robot").transform;
        Assert.Equal(0.6f, robot.position.y, 4);
        var kitBash = robot.Find("Body/KitBash");
        Assert.Equal(Containers, kitBash.Cast<Transform>().Select(c => c.name));
        var eye = kitBash.Find("Eyes").GetChild(0);
        Assert.StartsWith("Eyes ", eye.name);
        Scene.Near(Vector3.right, eye.forward);
        // The eye sits 0.5 ahead of the robot along +x, within 0.05.
        Scene.Near(robot.position + new Vector3(0.5f, 0, 0), eye.position, 0.05f);
        // Kept so the test can check below that a rebuild destroys the previous parts.
        var old = kitBash.Find("Legs").GetChild(0).gameObject;

        status = Scene.Run("tap r", "frames 1");
        Assert.Contains("files=4", status);
        // One pass writes one file for each camera view, each numbered 0.
        Assert.Equal(new[] { "action-0.png", "front-0.png", "profile-0.png", "top-0.png" }, Files());
        Assert.Equal(0.6f, Scene.Find("Profile").transform.position.y, 4);
        Assert.Equal(0.6f, Scene.Find("Front").transform.position.y, 4);
        Assert.Equal(1.6f, Scene.Find("Top").transform.position.y, 4);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see.
        Assert.True(old == null);
        Assert.Equal(7, kitBash.childCount);

        Scene.Run("tap F9", "frames 1");
        // F9 writes a main camera file and must leave Camera.main without a target texture
        // afterwards.
        Assert.Contains("main camera-1.png", Files());
        Assert.Null(Camera.main.targetTexture);
        // After this file is deleted, a second F9 writes the same name again, so the number is not
        // a simple per-press counter.
        File.Delete(SceneBuilder.ScreenshotFolder + "main camera-1.png");
        Scene.Run("tap F9", "frames 1");
        Assert.Equal(5, Files().Length);
        Assert.Contains("main camera-1.png", Files());
    }

    [Fact]
    public void EachPassBuildsANewCharacterAndNumbersItsFiles()
    {
        Scene.Load("KitBash");
        // Setting screenshotCount to 2 makes one tap of r produce two passes, numbered 0 and 1 in
        // each view.
        Engine.SetField(Scene.Find("Robot").GetComponent<KitBashDirector>(), "screenshotCount", 2);
        Scene.Run("frames 1", "tap r", "frames 1");
        Assert.Equal(new[] { "action-0.png", "action-1.png", "front-0.png", "front-1.png", "profile-0.png", "profile-1.png", "top-0.png", "top-1.png" }, Files());
    }

    [Fact]
    public void TheGettersSortTheHitsAndKeepMissesAsEmptyHits()
    {
        Scene.Load("KitBash");
        Scene.Run("frames 1");
        var spawner = Scene.Find("Robot").GetComponent<KitBashPointSpawner>();
        var hits = (System.Collections.Generic.List<RaycastHit>)Engine.GetField(spawner, "hits");
        Assert.Equal(30, hits.Count);
        // Two of the 30 raycasts missed. They stay in the list as default hits with no collider
        // and a zero point instead of being removed.
        Assert.Equal(2, hits.Count(h => h.collider == null && h.point == Vector3.zero));
        // Each getter filters the hits: stompers get downward normals, legs get points with y from
        // -0.5 to 0, drone blades get points with y from 0 to 0.5, vacuums get points on x = 0,
        // and eyes get exactly one hit.
        Assert.All(spawner.GetStomperHits(), h => Assert.Equal(Vector3.down, h.normal));
        Assert.All(spawner.GetLegHits(), h => Assert.InRange(h.point.y, -0.5f, 0));
        Assert.All(spawner.GetDroneBladeHits(), h => Assert.InRange(h.point.y, 0, 0.5f));
        Assert.All(spawner.GetVacuumHits(), h => Assert.Equal(0f, h.point.x));
        Assert.Single(spawner.GetEyeHits());
    }

    [Fact]
    public void AnInactiveKitItemIsNeverPicked()
    {
        Scene.Load("KitBash");
        for (int i = 0; i < 5; i++)
        {
            Scene.Run("tap r", "frames 1");
            var parts = Scene.Find("Robot").transform.Find("Body/KitBash").Cast<Transform>().SelectMany(c => c.Cast<Transform>());
            // Across five rebuilds, no part may be named with " 2(Clone)", which marks a clone of
            // the kit item the test treats as inactive.
            Assert.All(parts, p => Assert.DoesNotContain(" 2(Clone)", p.name));
        }
    }

    [Fact]
    public void TheFeetStepInTurnOntoTheGroundAsTheBodyAdvances()
    {
        Scene.Load("KitBash");
        Scene.Run("frames 1");
        var sources = Scene.Find("Robot Sources");
        Assert.NotNull(sources);
        // Robot Sources is a root object, not a child of the robot. A later test shows it is still
        // removed when the robot is destroyed.
        Assert.Null(sources.transform.parent);
        var steps = sources.transform.Find("Steps");
        foreach (var leg in Scene.Find("Robot").transform.Find("Body/KitBash/Legs").Cast<Transform>())
        {
            var target = leg.GetComponent<CCDIK>().solver.target;
            float nearest = steps.Cast<Transform>().Min(s => Vector3.Distance(leg.position, s.position));
            // Each leg's CCDIK target is whichever step lies nearest to that leg.
            Assert.Equal(nearest, Vector3.Distance(leg.position, target.position), 4);
        }

        var frontRight = steps.Find("Front Right");
        var frontLeft = steps.Find("Front Left");
        var startRight = frontRight.position;
        var startLeft = frontLeft.position;
        // During the first 6 frames only the front-right step moves forward, and it is placed on
        // the ground at y = 0. The front-left step moves during the next 6 frames.
        Scene.Run("frames 6");
        Assert.True(frontRight.position.x > startRight.x);
        Assert.Equal(startLeft, frontLeft.position);
        Assert.Equal(0f, frontRight.position.y, 4);
        Scene.Run("frames 6");
        Assert.True(frontLeft.position.x > startLeft.x);

        float low = 1, high = -1;
        // Over 120 frames the body bobs up and down, and its highest and lowest points must both
        // fall between 0.02 and 0.045 from rest.
        for (int i = 0; i < 120; i++)
        {
            Scene.Run("frames 1");
            float y = Scene.Find("Robot/Body").transform.localPosition.y;
            low = Mathf.Min(low, y);
            high = Mathf.Max(high, y);
        }
        Assert.InRange(high, 0.02f, 0.045f);
        Assert.InRange(low, -0.045f, -0.02f);
    }

    [Fact]
    public void AWalkerTurnedToWalkAlongZKeepsItsFeetAtTheirSideOffsets()
    {
        Scene.Load("KitBash");
        // Turning the robot -90 degrees around y points its walk along +z. The steps must still
        // sit 0.3 to either side in x.
        Scene.Find("Robot").transform.rotation = Quaternion.Euler(0, -90, 0);
        Scene.Run("frames 60");
        var steps = Scene.Find("Robot Sources/Steps").transform;
        Assert.True(steps.Find("Front Right").position.z > 3);
        Assert.All(steps.Cast<Transform>(), s => Assert.Equal(0.3f, Mathf.Abs(s.position.x), 3));
    }

    [Fact]
    public void AStepOverNoGroundKeepsItsUnprojectedPositionAndTheSourcesGoWithTheRobot()
    {
        Scene.Load("KitBash");
        Scene.Run("frames 1");
        // With the ground collider off, the step finds no ground and keeps the height of the front
        // hip target.
        Scene.Find("Ground").GetComponent<BoxCollider>().enabled = false;
        var frontRight = Scene.Find("Robot Sources/Steps/Front Right");
        Scene.Run("frames 6");
        Assert.Equal(Scene.Find("Robot/Targets/Hips/Front").transform.position.y, frontRight.transform.position.y, 4);

        Object.Destroy(Scene.Find("Robot"));
        // Destroy takes effect at the end of a frame, so one Engine.Frame runs before the check.
        Engine.Frame();
        Assert.Null(Scene.Find("Robot Sources"));
    }

    [Fact]
    public void StepHipDataAlternatesFeetStartingRightInFrontAndLeftBehind()
    {
        Scene.Load("KitBash");
        // Bare transforms named l, r, h and t serve as the feet, hip and target. Only their
        // positions are read.
        Transform T(string name) => new GameObject(name).transform;
        var (left, right, hip, target) = (T("l"), T("r"), T("h"), T("t"));
        target.position = new Vector3(1, 0, 0);
        var front = new StepHipData(left, right, hip, target);
        // The first step of a front StepHipData moves the right foot to the point and the hip to
        // the target, leaving the left foot at the origin. The next step moves the left foot.
        front.Step(new Vector3(2, 0, 0));
        Assert.Equal((Vector3.zero, new Vector3(2, 0, 0), target.position), (left.position, right.position, hip.position));
        front.Step(new Vector3(3, 0, 0));
        Assert.Equal(new Vector3(3, 0, 0), left.position);
        // With the last argument true, the first step moves the left foot instead.
        var back = new StepHipData(left, right, hip, target, true);
        back.Step(new Vector3(5, 0, 0));
        Assert.Equal(new Vector3(5, 0, 0), left.position);
    }
}
