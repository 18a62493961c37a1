/*
 * Drops a small box ball carrying BallOnCollisionEnter onto a wide floor box and steps the engine
 * until the script's shadow appears. The tests then check the shadow's place, the rebound velocity
 * and how long the shadow lasts, under the static flags of SceneController and
 * SceneControllerOnlineFinal. The ballistic tests give the same ball the velocity that
 * SceneControllerOnlineFinal computes and fly it for the matching time. xUnit runs the constructor
 * for every test, so each test starts from Engine.Reset with a fresh floor.
 */
using UnityEngine;
using Xunit;

// The ball's bounce and the scene's two ballistic calls, run through the engine's loop.
public class BallTests
{
    public BallTests()
    {
        Floor();
    }

    static void Floor()
    {
        Engine.Reset();
        // The box is centred at -0.5 with height 1, so its top face is at y = 0. The 0.14 ball
        // therefore rests with its centre at 0.07, the target height used below.
        var floor = new GameObject("Floor");
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
    }

    static Rigidbody Ball(Vector3 position, Vector3 velocity)
    {
        // As a prefab the shade stays out of FindGameObjectWithTag until the script clones it,
        // which is what Bounce waits for.
        var shade = GameObject.Prefab("Shade");
        shade.tag = "Shade";
        var ball = new GameObject("Ball");
        ball.transform.position = position;
        ball.AddComponent<BoxCollider>().size = new Vector3(0.14f, 0.14f, 0.14f);
        ball.AddComponent<BallOnCollisionEnter>().Shade = shade;
        Rigidbody rb = ball.AddComponent<Rigidbody>();
        rb.velocity = velocity;
        return rb;
    }

    // Steps until the ball has bounced and gives back its shadow.
    static GameObject Bounce()
    {
        while (GameObject.FindGameObjectWithTag("Shade") == null) Engine.Step();
        return GameObject.FindGameObjectWithTag("Shade");
    }

    static void Flags(bool isOut, bool isServe, float offlineY, float onlineY)
    {
        SceneController.OUT = isOut;
        SceneController.isServe = isServe;
        SceneController.yCollision = offlineY;
        SceneControllerOnlineFinal.yCollision = onlineY;
    }

    [Fact]
    public void BounceLeavesAShadowInsideTheCourtForOneSecondAndKeepsThreeQuartersOfTheSpeed()
    {
        Flags(false, false, 0.05f, 3f);
        Rigidbody rb = Ball(new Vector3(5f, 1f, 8f), new Vector3(4f, -2f, 4f));
        GameObject shade = Bounce();
        float bounced = Time.time;

        Assert.Equal(3.64f, shade.transform.position.x, 3);
        Assert.Equal(0.01f, shade.transform.position.y, 3);
        // 3 is three quarters of the incoming 4 on x and z. The rebound's y matches the 3 given to
        // SceneControllerOnlineFinal, not the 0.05 given to SceneController.
        Assert.Equal(3f, rb.velocity.x, 3);
        Assert.Equal(3f, rb.velocity.z, 3);
        Assert.Equal(3f, rb.velocity.y, 3);
        Assert.False(SceneControllerOnlineFinal.hitted);
        while (Time.time < bounced + 0.97f) Engine.Step();
        Assert.True(shade != null);
        while (Time.time < bounced + 1.03f) Engine.Step();
        Assert.True(shade == null);
    }

    [Fact]
    public void ServeOutAndNearNetBouncesFollowTheirOwnRules()
    {
        // A serve's shadow stays within 6.13 of the net, and SceneController's own height counts.
        Flags(false, true, 2f, 3f);
        Rigidbody rb = Ball(new Vector3(1f, 1f, 8f), new Vector3(1f, -2f, 1f));
        Assert.Equal(6.13f, Bounce().transform.position.z, 3);
        Assert.Equal(2f, rb.velocity.y, 3);

        // An out ball's shadow is not clamped; near the net the rebound keeps its own height.
        Floor();
        Flags(true, true, 0.05f, 3f);
        rb = Ball(new Vector3(6f, 0.5f, 2f), new Vector3(1f, 0f, 0f));
        Vector3 shade = Bounce().transform.position;
        Assert.True(shade.x > 6f && shade.z == 2f);
        Assert.True(rb.velocity.y > 2.5f && rb.velocity.y < 3.5f);
        // 0.75 is three quarters of the incoming 1 on x.
        Assert.Equal(0.75f, rb.velocity.x, 3);
    }

    static SceneControllerOnlineFinal Scene(Rigidbody ball)
    {
        var holder = new GameObject("Scene");
        // The holder is inactive, so AddComponent's wake-up skips Awake. The script then only
        // serves its ballistic methods, with BALL set by hand.
        holder.SetActive(false);
        SceneControllerOnlineFinal scene = holder.AddComponent<SceneControllerOnlineFinal>();
        scene.BALL = ball.gameObject;
        return scene;
    }

    static void Fly(float seconds)
    {
        // Stopping 0.01 short keeps rounding in the summed Time.time from running one step past
        // the given time.
        for (float end = Time.time + seconds - 0.01f; Time.time < end;) Engine.Step();
    }

    [Theory]
    [InlineData(2.5f, 0.3f)]
    [InlineData(1f, 1.2f)]
    public void BallisticVelocityTimeLandsOnTheTargetAtTheGivenTime(float height, float time)
    {
        Rigidbody rb = Ball(new Vector3(1f, height, -11f), Vector3.zero);
        var target = new Vector3(-2f, 0.07f, 5f);
        rb.velocity = Scene(rb).BallisticVelocity_time(target, time);
        Fly(time);
        Assert.Equal(target.x, rb.transform.position.x, 2);
        Assert.Equal(target.z, rb.transform.position.z, 2);
        Assert.InRange(rb.transform.position.y, 0.07f - 0.15f, 0.07f + 0.15f);
    }

    [Fact]
    public void BallisticVelocityAngleReachesTheTargetAtThatElevation()
    {
        Rigidbody rb = Ball(new Vector3(0f, 1f, 0f), Vector3.zero);
        var target = new Vector3(6f, 1f, 8f);
        rb.velocity = Scene(rb).BallisticVelocity_angle(target, 45f);
        // At 45 degrees the vertical speed equals the horizontal speed.
        Assert.Equal(new Vector2(rb.velocity.x, rb.velocity.z).magnitude, rb.velocity.y, 3);
        // The horizontal distance from (0, 1, 0) to (6, 1, 8) is 10. The horizontal speed is the
        // full speed times cos 45, about 0.7071, so this is the flight time.
        Fly(10f / (rb.velocity.magnitude * 0.7071f));
        Assert.InRange(Vector3.Distance(rb.transform.position, target), 0f, 0.2f);
    }
}
