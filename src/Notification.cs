using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Messages for the player, shown in the scene's NotificationBox (its text, and the icon on its
/// image named NotificationIcon if it has one). A scene without the box shows nothing.
/// </summary>
public static class Notification {

	private static int shownFrame = -1;

	/// <param name="value">gold or level, shown as "+value" after the text when above 0</param>
	/// <param name="icon">index into Units/items, -1 for no icon</param>
	public static void ShowNotification(string text, int value = 0, int icon = -1) {
		var box = GameObject.Find("NotificationBox");
		if (!box) {
			return;
		}

		// Messages of the same frame are shown together, one a line.
		var boxText = box.GetComponentInChildren<Text>();
		var line = value > 0 ? text + " +" + value : text;
		boxText.text = shownFrame == Time.frameCount && boxText.text != "" ? boxText.text + "\n" + line : line;
		shownFrame = Time.frameCount;

		foreach (var image in box.GetComponentsInChildren<Image>()) {
			if (image.name.Equals("NotificationIcon")) {
				image.enabled = icon >= 0;
				if (icon >= 0) {
					image.sprite = Resources.LoadAll<Sprite>("Units/items")[icon];
				}
			}
		}
	}

	public static void ShowNewRoundNotification(int round) {
		ShowNotification("Round " + round);
	}

	public static void ShowUpgradeNotification(UpgradeType upgrade, FighterType fighter) {
		var info = UpgradeInfo.GetUpgradeInfo(upgrade);
		ShowNotification(FighterInfo.GetFighterInfo(fighter).title + ": " + info.title, (int)info.value, info.resourceIndex);
	}
}
