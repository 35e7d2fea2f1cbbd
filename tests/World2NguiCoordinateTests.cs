/*
 * Checks that a World2NguiCoordinate marker under a UI root sits over its world target plus its
 * offset. It stays put when the target moves until UpdateTransform(true) forces a move. With
 * alwaysUpdate and inTheScreen set, it follows the target every frame but is held inside the
 * screen by its half size.
 */
using UnityEngine;
using Xunit;

public class World2NguiCoordinateTests : EngineTest
{
	[Fact]
	public void PlacesOverTheTargetClampsAndMovesOnlyWhenAsked()
	{
		UIRoot root = Scenes.BuildUIRoot();
		Camera worldCamera = Camera.main;
		Camera uiCamera = root.GetComponentInChildren<Camera>();
		var target = new GameObject("Fish").transform;
		target.position = new Vector3(0f, 0f, 10f);

		var element = Scenes.Node("Marker", root.transform, typeof(World2NguiCoordinate)).GetComponent<World2NguiCoordinate>();
		element.UIRoot = root;
		element.offsetPosition = new Vector3(0f, 30f, 0f);
		element.WorldCamera = worldCamera;
		element.UiCamera = uiCamera;
		element.WorldTarget = target;
		Host.Step();
		// The test expects the target at (0, 0, 10) to project to the centre, so only the 30-unit
		// y offset shows in localPosition.
		Assert.Equal(0f, element.transform.localPosition.x, 1);
		Assert.Equal(30f, element.transform.localPosition.y, 1);

		// Not dirty: a moved target leaves the element where it was, until forced.
		target.position = new Vector3(-1f, 0f, 10f);
		Host.Step();
		Assert.Equal(0f, element.transform.localPosition.x, 1);
		element.UpdateTransform(true);
		float x = element.transform.localPosition.x;
		Assert.True(x < -10f);

		// Always updating, clamped inside the screen by the element's half size.
		element.alwaysUpdate = true;
		element.inTheScreen = true;
		element.objectHalfSize = new Vector2(50f, 20f);
		// The target is far to the right and below, past both edges. So x is clamped to half the
		// width minus 50, and y to minus half the height plus 20.
		target.position = new Vector3(100f, -100f, 10f);
		Host.Step();
		Vector2 half = Util_NGUI.CurrentScreenSize(root) * 0.5f;
		Assert.Equal(half.x - 50f, element.transform.localPosition.x, 1);
		Assert.Equal(-half.y + 20f, element.transform.localPosition.y, 1);
	}
}
