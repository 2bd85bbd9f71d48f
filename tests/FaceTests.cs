/*
 * Drives FaceCtrl and FaceAnimatorCtrl on materials the test owns and reads every step back as a
 * mainTextureOffset in multiples of X and Y. The intro test first builds the scene and then a
 * sleeper whose fields point at scene objects. This lets it check the wake-up hiding and then
 * handing back Lyra, the camera pivot and the camera.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Faces: FaceCtrl's expressions and blinking, and the wake-up intro of FaceAnimatorCtrl.
/// </summary>
public class FaceTests
{
    /// <summary>
    /// Offset steps the assertions multiply. Both materials start and end at (0, 0).
    /// </summary>
    private const float X = .315f, Y = .74f;

    private static void AssertOffset(Material material, float x, float y)
    {
        // Compared to three decimal places, so float error in the offsets does not fail the check.
        Assert.Equal(x, material.mainTextureOffset.x, 3);
        Assert.Equal(y, material.mainTextureOffset.y, 3);
    }

    [Fact]
    public void ExpressionsMoveTheOffsetsBehindABlinkAndBlinkOnATimer()
    {
        Material face = new Material(), mouth = new Material();
        FaceCtrl ctrl = null;
        Play.Load(() =>
        {
            ctrl = new GameObject("Face").AddComponent<FaceCtrl>();
            Host.Fill(ctrl, new { FaceMat = face, MouthMat = mouth, BlinkTime = 3f });
        });
        Play.Frames(1);
        AssertOffset(face, 0, 0);

        // The change goes through a blink. One frame in, the eyes read X and the mouth is
        // unchanged. Only by frame 51 do both read 2X.
        ctrl.ChangeFace(FaceCtrl.Expression.Sad);
        Play.Frames(1);
        AssertOffset(face, X, 0);
        AssertOffset(mouth, 0, 0);
        Play.Frames(50);
        AssertOffset(face, 2 * X, 0);
        AssertOffset(mouth, 2 * X, 0);

        // Three seconds of open eyes, then a blink that shuts the eyes and keeps the mouth.
        Play.Frames(145);
        // Counted from ChangeFace, the eyes still read 2X at frame 196 and are shut at X by frame
        // 206, while the mouth stays at 2X.
        AssertOffset(face, 2 * X, 0);
        Play.Frames(10);
        AssertOffset(face, X, 0);
        AssertOffset(mouth, 2 * X, 0);

        // Sorrowful keeps its own eyes through a blink.
        ctrl.ChangeFace(FaceCtrl.Expression.Sorrowful);
        Play.Frames(1);
        AssertOffset(face, 2 * X, Y);
    }

    [Fact]
    public void TheIntroSleepsShowsTheHintWakesOnSubmitAndHandsOverControl()
    {
        Material face = new Material(), mouth = new Material();
        FaceAnimatorCtrl intro = null;
        Play.Load(() =>
        {
            GameScene.Build();
            GameObject.Find("Lyra").transform.position = new Vector3(0, 0, -10);
            GameObject sleeper = new GameObject("Intro");
            sleeper.AddComponent<Animator>();
            GameObject point = new GameObject("CameraPoint");
            point.transform.position = new Vector3(1, 2, 3);
            intro = sleeper.AddComponent<FaceAnimatorCtrl>();
            Host.Fill(intro, new
            {
                FaceMat = face, MouthMat = mouth, cameraPivotCtrl = GameObject.Find("CameraPivot"), Player = GameObject.Find("Lyra"),
                CameraPoint = point.transform, MainCamera = Camera.main.transform, CameraDelete = new GameObject("IntroCamera")
            });
        });
        Play.Frames(1);
        Transform cam = Camera.main.transform;
        // GameObject.Find skips inactive objects, so null means Lyra is hidden or gone during the
        // intro. Meanwhile the pivot is off and the camera sits on CameraPoint.
        Assert.Null(GameObject.Find("Lyra"));
        Assert.False(Object.FindFirstObjectByType<CameraPivotCtrl>().enabled);
        Assert.Equal(new Vector3(1, 2, 3), cam.position);
        AssertOffset(face, X, Y);

        intro.ShowHint();
        Assert.Equal("To start press E (keyboard) or A (XBox gamepad)", Play.Shown("Hint"));
        Play.Press("Submit");
        // Submit fires the Animator's Rise trigger and hides the hint.
        Assert.Equal(new[] { "Rise" }, intro.GetComponent<Animator>().triggers);
        Assert.Null(Play.Shown("Hint"));

        intro.StartOpenEyes();
        intro.StartYawn();
        intro.StraightMouth();
        Play.Frames(1);
        AssertOffset(mouth, 2 * X, Y);
        intro.OpenEyes();
        intro.FullAwake();
        intro.End();
        // Two frames after End both materials are back at (0, 0), Lyra and the pivot are back, and
        // IntroCamera is gone.
        Play.Frames(2);
        AssertOffset(face, 0, 0);
        AssertOffset(mouth, 0, 0);
        Assert.NotNull(GameObject.Find("Lyra"));
        Assert.True(Object.FindFirstObjectByType<CameraPivotCtrl>().enabled);
        Assert.Null(GameObject.Find("IntroCamera"));
        Assert.True(cam.position != new Vector3(1, 2, 3));
    }
}
