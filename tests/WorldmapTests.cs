/*
 * Drives the lobby worldmap end to end. It covers the points' unlock level, their new marks and
 * the big-fish record holders taken from the test server, and a point's Go button loading GamePlay
 * through Loading. It also covers new marks kept across reloads and per account, and camera input
 * by touch and mouse. Each helper changes input and then advances one frame, so every phase or
 * position is seen in its own update.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldmapTests : LobbySceneTest
{
	static UI_Point Point(int id) { return UI_Point.GetUIPoint(id); }

	/// <summary>
	/// Tests clear this list together with Reload to stand for a fresh start, where only newly
	/// unlocked points are added.
	/// </summary>
	static List<int> NewStages { get { return kSingleton<PointNewActiveDataManager>.Instance.newStageList; } }

	/// <summary>
	/// Gives one character per id, "1" when that point's newPoint object is active; NewMarks(1, 2)
	/// gives "10" when only Point1 shows its mark.
	/// </summary>
	static string NewMarks(params int[] ids) { return string.Concat(ids.Select(id => Point(id).newPoint.activeSelf ? "1" : "0")); }

	static void Touch(TouchPhase phase, Vector3 at)
	{
		Input.SetTouch(0, phase, new Vector2(at.x, at.y));
		Host.Step();
	}

	static void Close()
	{
		UI_PopupManager.sClose();
		Host.Step();
	}

	/// <summary>
	/// A null press moves only the pointer and leaves the button as it was.
	/// </summary>
	static void Mouse(Vector3 at, bool? press = null, int button = 0)
	{
		Input.SetMousePosition(at);
		if (press.HasValue) Input.SetMouseButton(button, press.Value);
		Host.Step();
	}

	/// <summary>
	/// Presses at from, moves in five equal steps ending at from + by, then releases there; a zero
	/// by is a press and release in place.
	/// </summary>
	static void Drag(Vector3 from, Vector3 by, int button = 0)
	{
		Mouse(from, true, button);
		for (int i = 1; i <= 5; ++i) Mouse(from + by * (i / 5f));
		Mouse(from + by, false, button);
	}

	[Fact]
	public void Points_ShowLevelNewMarkRecordHolderAndGoFishing()
	{
		// Set before the lobby opens, so level 3 unlocks Point1 and Point2 and the NewStages list
		// is rebuilt from empty.
		Global.account.userInfo.Level = 3;
		NewStages.Clear();
		Account holder = Server.State.CreateAccount();
		holder.NickName = "BigCatch";
		holder.ProfileImgUrl = "http://patch-server.example/none.png";
		// The holder is a real account on the test server, so the brief profile lookup can return
		// its nickname and picture.
		Server.BigFishRecords.Add(new BigFishRecord { Season = Global.account.userInfo.SeasonNum, LocalPoint = 1, Point = 1, Uid = holder.UID, Size = 42.5f });
		OpenLobby(true);
		Assert.True(Wait(() => Point(1).nicknameOverflow.label.text == holder.NickName));
		Assert.Equal(("42.5cm", holder.ProfileImgUrl), (Point(1).fishLength.text, Point(1).topUserPic.url));
		Assert.Equal(("Lv.3", "No record yet", "Be the first to set a record!", "Default"), (Point(2).unlockLevel.text, Point(2).nicknameOverflow.label.text, Point(2).fishLength.text, Point(2).topUserPic.url));
		Assert.Equal("11000", string.Concat(new[] { 1, 2, 3, 4, 6 }.Select(id => Point(id).gameObject.activeSelf ? "1" : "0")));

		Assert.Equal("11", NewMarks(1, 2));
		// Opening Point2 clears its own mark and removes its id from NewStages, leaving only 1.
		Point(2).ClickedLocal();
		Assert.NotNull(Find("UI_LocalPointPopup(Clone)"));
		Assert.Equal("10", NewMarks(1, 2));
		Assert.Equal(new[] { 1 }, NewStages);
		Close();

		Tap("WorldMap/Point1/TopUserPic");
		Assert.True(Wait(() => Showing(holder.NickName) && Showing("Quiet Lake 42.5cm")));
		Close();
		Tap("WorldMap/Point2/TopUserPic");
		Assert.True(Showing("No one has set a record at this point yet."));
		Close();

		// Go stores the point id as selectedStateTableId, then the scene passes through Loading to
		// GamePlay with inPointsMap still set.
		Tap("WorldMap/Point1/Go");
		Assert.Equal(1, Global.selectedStateTableId);
		Host.Step();
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		Assert.True(Wait(() => SceneManager.GetActiveScene().name == "GamePlay"));
		Assert.True(Lobby.inPointsMap);
	}

	[Fact]
	public void NewMarks_ShowOnThePointsANewLevelOpensUntilOpenedAcrossStartsAndPerAccount()
	{
		OpenLobby(true);
		Assert.Equal("10000", NewMarks(1, 2, 3, 4, 6));
		Point(1).ClickedLocal();
		Close();
		// After Point1 has been opened, raising the level to 3 and reloading marks only the newly
		// unlocked Point2.
		Global.account.userInfo.Level = 3;
		Reload();
		Assert.Equal("01", NewMarks(1, 2));

		// The next start, at level 5: Point2 was not opened and keeps its mark; opening Point3 clears it for good.
		NewStages.Clear();
		Global.account.userInfo.Level = 5;
		Reload();
		// Read in id order 1, 2, 3, 4, 6: Point2 keeps its mark, and Point3 and Point6 are newly
		// marked.
		Assert.Equal("01101", NewMarks(1, 2, 3, 4, 6));
		Point(3).ClickedLocal();
		Close();
		NewStages.Clear();
		Reload();
		Assert.Equal("01001", NewMarks(1, 2, 3, 4, 6));

		// Another account on the device has not seen its first level yet.
		LogIn();
		Reload();
		Assert.Equal("100", NewMarks(1, 2, 3));
	}

	[Fact]
	public void Camera_OnDevicesATapOpensThePointAndASwipeEndingOnItDoesNot()
	{
		OpenLobby(true);
		Vector3 point = Camera.main.WorldToScreenPoint(Point(1).transform.position);
		// Waits past the first two seconds, during which input is ignored.
		Host.RunFor(2.1f);
		Touch(TouchPhase.Began, point);
		Touch(TouchPhase.Ended, point);
		Assert.NotNull(Find("UI_LocalPointPopup(Clone)"));
		Close();

		// A swipe that starts 200 pixels left and ends on the point must not count as a tap on it.
		Touch(TouchPhase.Began, point + new Vector3(-200f, 0f, 0f));
		for (int i = 4; i >= 0; --i) Touch(TouchPhase.Moved, point + new Vector3(-40f * i, 0f, 0f));
		Touch(TouchPhase.Ended, point);
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());
	}

	[Fact]
	public void Points_StayHiddenAboveTheLevelAndKeepTheDefaultWithoutAHolderProfile()
	{
		// The uid has no account, so the profile request fails and is only logged, and the point
		// keeps its empty-record text.
		Server.BigFishRecords.Add(new BigFishRecord { Season = Global.account.userInfo.SeasonNum, LocalPoint = 1, Point = 1, Uid = "no-such-user", Size = 10f });
		bool refused = false;
		Application.logMessageReceived += (text, stack, type) => refused |= text.Contains("GetUserInfoBriefReq failed");
		OpenLobby(true);
		// Before the records arrive the picture opens nothing.
		Point(1).OnClickedUserPic();
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());
		Assert.True(Wait(() => refused));
		Assert.Equal("No record yet", Point(1).nicknameOverflow.label.text);

		// Point2 is above the level, so activating it is undone at once, before any frame runs.
		Point(2).gameObject.SetActive(true);
		Assert.False(Point(2).gameObject.activeSelf);
	}

	[Fact]
	public void Camera_InTheEditorDragPansRightDragTurnsAndAPressOpensThePoint()
	{
		Host.Platform = RuntimePlatform.WindowsEditor;
		OpenLobby(true);
		Transform camera = Camera.main.transform;
		Vector3 point = Camera.main.WorldToScreenPoint(Point(1).transform.position);
		// Input waits for the first two seconds.
		Host.RunFor(2f);

		Drag(point, Vector3.zero);
		Assert.NotNull(Find("UI_LocalPointPopup(Clone)"));
		Close();

		// Dragging with the left button pans the camera to negative x without turning it.
		Drag(point, new Vector3(200f, 0f, 0f));
		Host.RunFor(1f);
		Assert.Equal(0, UI_PopupManager.sGetPopupCount());
		Assert.True(camera.position.x < -0.1f);
		Assert.Equal(Quaternion.identity, camera.rotation);

		// Button 1 dragged upwards tilts the camera about x.
		Drag(point, new Vector3(0f, 100f, 0f), 1);
		Host.RunFor(0.5f);
		Assert.True(camera.rotation.eulerAngles.x > 1f);
	}

	[Fact]
	public void Camera_OnDevicesOneFingerPansButNotUnderAPopup()
	{
		OpenLobby(true);
		Transform camera = Camera.main.transform;
		Host.RunFor(2.1f);
		for (int round = 0; round < 2; ++round)
		{
			// Round 0 drags under an open mail popup and the camera must stay put. Round 1 closes
			// it, and the same drag then pans.
			if (round == 0) UI_PopupManager.sOpen("UI/UI_MailPopup");
			else Close();
			Input.SetTouch(0, TouchPhase.Began, new Vector2(640f, 360f));
			for (int i = 1; i <= 5; ++i)
			{
				Host.Step();
				Input.SetTouch(0, TouchPhase.Moved, new Vector2(640f + 40f * i, 360f));
			}
			Host.Step();
			Input.SetTouch(0, TouchPhase.Ended, new Vector2(840f, 360f));
			Host.RunFor(1f);
			Assert.Equal(round == 1, camera.position.x < -0.1f);
		}
	}

	[Fact]
	public void Camera_LobbyScreenStoresThePoseAndTuningReadsTheInput()
	{
		OpenLobby(true);
		// The pose is set once the lobby's requests are answered: the wait before a tap would move it.
		WaitWhileLoading();
		UI_WorldmapCameraInput input = UI_WorldmapCameraInput.current;
		Transform camera = input.transform;
		camera.position = new Vector3(3f, 0f, -10f);
		camera.rotation = Quaternion.Euler(0f, 30f, 0f);
		input.GetComponent<Rigidbody>().velocity = Vector3.one;
		// Opening the lobby screen stores the pose and stops the rigidbody.
		Tap("Lobby/LobbyButton");
		Assert.Equal(Vector3.zero, input.GetComponent<Rigidbody>().velocity);
		camera.position = Vector3.zero;
		camera.rotation = Quaternion.identity;
		// Returning to the worldmap restores the stored pose, even though the camera was reset
		// meanwhile.
		Assert.StartsWith("tapped", Tap("UI_Lobby/WorldMap"));
		Assert.Null(Find("UI_Lobby"));
		Assert.Equal((new Vector3(3f, 0f, -10f), Quaternion.Euler(0f, 30f, 0f)), (camera.position, camera.rotation));
		input.SetUse(false);
		// Switching input off and on again with the second argument resets the position to (0, 0,
		// -10).
		input.SetUse(true, true);
		Assert.Equal(new Vector3(0f, 0f, -10f), camera.position);

		UIInput field = new GameObject("PanSpeed").AddComponent<UIInput>();
		// The field's onChange calls SetTouchPanSpeed, so setting its value to "120" sets
		// touchPanSpeed, and SetTouchPanDrag then sets touchPanDrag to 3.5.
		Util_NGUI.EventDelegate_Set(input, field.onChange, "SetTouchPanSpeed");
		field.value = "120";
		input.SetTouchPanDrag();
		Assert.Equal((120f, 3.5f), (input.touchPanSpeed, input.touchPanDrag));
	}
}
