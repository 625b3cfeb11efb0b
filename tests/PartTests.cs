/*
 * Checks the game's smaller parts one by one in a freshly loaded scene: the Core singleton,
 * UIController, the news ticker, the stats box, a parallax item, ColorHSV conversion and the board
 * arithmetic in Parameters. Most tests call a part directly and then run frames to watch its
 * animation; Hue reads ColorHSV's private h field by reflection.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PartTests : SceneTest {
	[Fact]
	public void FirstCoreStaysAndASecondRemovesItself(){
		Core first = Core.inst;
		GameObject second = new GameObject ("Core");
		second.AddComponent<Core> ();
		// The second Core is destroyed at the end of the frame, so it then equals null while the
		// first one stays.
		Engine.Step (frame);
		Assert.Same (first, Core.inst);
		Assert.True (second == null);
		Assert.True (first != null);
	}

	[Fact]
	public void UIControllerActivatesItsEnabledObjectsSkippingEmptySlots(){
		Assert.True (UIController.inst.interfaceData.isActiveAndEnabled);
		Assert.True (UIController.inst.shutters.isActiveAndEnabled);
		GameObject ui = new GameObject ("UI");
		GameObject panel = new GameObject ("Panel");
		ui.SetActive (false);
		panel.SetActive (false);
		// The null slot must be skipped without failing, and activating ui must then activate
		// panel.
		ui.AddComponent<UIController> ().enabledGO = new GameObject[] { null, panel };
		ui.SetActive (true);
		Assert.True (panel.activeSelf);
	}

	[Fact]
	public void TickerShowsMessagesInTurnUntilStopped(){
		UINewsTicker ticker = UINewsTicker.inst;
		Transform label = ticker.tickerLabel.transform;
		ticker.AddMessage ("a");
		ticker.AddMessage ("b");
		ticker.StartBroadcast ();
		// Each message slides in from x 1270 to 0, waits, then slides out toward -1270 before the
		// next one is shown.
		Run (1.1f);
		Assert.Equal ("a", ticker.tickerLabel.text);
		Assert.InRange (label.localPosition.x, 1, 1269);
		Run (0.5f);
		Assert.Equal (0, label.localPosition.x);
		Run (2.1f);
		Assert.InRange (label.localPosition.x, -1269, -1);
		Run (1.4f);
		Assert.Equal ("b", ticker.tickerLabel.text);
		Run (3.4f);
		ticker.StopBroadcast ();
		Run (5);
		// After stopping, the label fades out and parks at 1270, keeping the last text.
		Assert.Equal (0, ticker.tickerLabel.alpha);
		Assert.Equal ("b", ticker.tickerLabel.text);
		Assert.Equal (1270, label.localPosition.x);
	}

	[Fact]
	public void StatsBoxMakesARowPerStatAndStepsTheValues(){
		UIStatsBox box = Scene.statsBox;
		box.GenerateStatDisplay (new ArrayList {
			new GenericStat { StatName = "Kills", StatValue = 42, StatFormat = "normal" },
			new GenericStat { StatName = "Time", StatValue = 125, StatFormat = "time" },
			new GenericStat { StatName = "Other", StatValue = 7, StatFormat = "unknown" } });
		UIStatDisplay[] rows = box.generatedStats.Select (g => g.GetComponent<UIStatDisplay> ()).ToArray ();
		Assert.Equal (new[] { "Kills", "Time", "Other" }, rows.Select (r => r.nameLabel.text));
		Assert.Same (box.statsTable.transform, rows [1].transform.parent);
		Assert.True (rows [1].transform.localPosition.y < rows [0].transform.localPosition.y);
		// Refreshing over 1 s counts each value up: halfway, Kills is between 1 and 41; at the end
		// the time format turns 125 seconds into 2:05, and the unknown format prints the bare
		// number.
		box.RefreshStatsDisplay (1);
		Run (0.5f);
		Assert.InRange (int.Parse (rows [0].valueLabel.GetComponent<UILabel> ().text), 1, 41);
		Run (0.6f);
		Assert.Equal (new[] { "42", "2:05", "7" }, rows.Select (r => r.valueLabel.GetComponent<UILabel> ().text));
	}

	[Fact]
	public void ParallaxItemDriftsWithinItsBoundsAndTurns(){
		Transform item = Scene.parallax.transform;
		Engine.Step (frame);
		Vector3 start = item.position;
		Run (1);
		// Over one second the item drifts at most 0.2 in x and 0.1 in y, and turns away from
		// identity.
		Assert.InRange (item.position.x - start.x, -0.201f, 0.201f);
		Assert.InRange (item.position.y - start.y, -0.101f, 0.101f);
		Assert.NotEqual (start, item.position);
		Assert.NotEqual (1, item.rotation.w);
	}

	[Theory]
	[InlineData (30, 1, 0.5f, 0)]
	[InlineData (90, 0.5f, 1, 0)]
	[InlineData (150, 0, 1, 0.5f)]
	[InlineData (210, 0, 0.5f, 1)]
	[InlineData (270, 0.5f, 0, 1)]
	[InlineData (330, 1, 0, 0.5f)]
	public void ColorHSVConvertsEachSectorBothWays(float h, float r, float g, float b){
		// With full saturation and value, hue 30 lies between red and yellow, giving red 1, green
		// 0.5 and blue 0, and converting back must return hue 30.
		Color c = ColorHSV.GetRandomColor (h, 1, 1);
		Assert.Equal (new[] { r, g, b, 1 }, new[] { c.r, c.g, c.b, c.a });
		Assert.Equal (h, Hue (new ColorHSV (c)), 3);
	}

	[Fact]
	public void GreysHaveNoHue(){
		Color grey = new ColorHSV (new Color (0.4f, 0.4f, 0.4f)).ToColor ();
		Assert.Equal (new[] { 0.4f, 0.4f, 0.4f }, new[] { grey.r, grey.g, grey.b });
		// Greys, black included, store a hue of -1.
		Assert.Equal (-1, Hue (new ColorHSV (grey)));
		Assert.Equal (-1, Hue (new ColorHSV (new Color (0, 0, 0))));
	}

	static float Hue(ColorHSV color){
		return (float)typeof (ColorHSV).GetField ("h", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (color);
	}

	[Fact]
	public void ParametersGroupTheBoardLimitPositionsAndTimeBySize(){
		Parameters p = Parameters.inst;
		// The board spans -10 to 10 in 2-unit cells numbered from 1: (3, 5) is column 6, row 7, so
		// 7 * 10 + 6 + 1 = 77; points off the board, y exactly 10 included, give -1.
		Assert.Equal (77, p.GetGroup (new Vector2 (3, 5)));
		Assert.Equal (-1, p.GetGroup (new Vector2 (-15, 0)));
		Assert.Equal (-1, p.GetGroup (new Vector2 (0, 10)));
		// A group and its neighbours form a 2 by 2 block, shifted back at the far edge so that 100
		// gives 89, 90, 99 and 100; a rect lists its groups column by column.
		Assert.Equal (new[] { 1, 2, 11, 12 }, p.GetGroups (1));
		Assert.Equal (new[] { 89, 90, 99, 100 }, p.GetGroups (100));
		Assert.Equal (new[] { 1, 11, 2, 12 }, p.GetGroups (new Rect (-10, -10, 3, 3)));
		Assert.Equal (80, p.GetCameraGrops ().Length);
		Vector2 pos = new Vector2 (12, -12);
		p.LimitPositionByBord (ref pos, 2);
		Assert.Equal (new Vector2 (8, -8), pos);
		// Merge time grows with size and stops at 300: 3000 gives 165.
		Assert.Equal (165, p.GetTimeMerge (3000), 3);
		Assert.Equal (300, p.GetTimeMerge (9000));
		Assert.Equal (3, p.GetTimeReduce (0));
		Assert.Equal (5.25f, p.GetScaleBySize (3000));
		Vector3 random = p.GetRandomPosition (6000);
		Assert.InRange (random.x, -5, 5);
		Assert.InRange (random.y, -5, 5);
		Assert.True (Parameters.CompareArrays (new[] { 1, 2 }, new[] { 1, 2 }));
		Assert.False (Parameters.CompareArrays (new[] { 1, 2 }, new[] { 2, 1 }));
		Assert.False (Parameters.CompareArrays (new[] { 1 }, new[] { 1, 2 }));
		// Two empty arrays count as different.
		Assert.False (Parameters.CompareArrays (new int[0], new int[0]));
		// Drawing gizmos only has to run without throwing.
		p.OnDrawGizmos ();
	}
}
