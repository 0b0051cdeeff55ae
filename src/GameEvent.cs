/*
 * Collects C# events for front-end screens, survivor and van module upgrades, crates, button
 * presses, asset bundle failures and achievements in one component. Listeners subscribe to an
 * event, and callers invoke the matching public method, which raises that event only when at least
 * one listener is attached.
 */
using UnityEngine;

public class GameEvent : MonoBehaviour
{
	//delegates
	public enum FEScreen
	{
		Van,
		SurvivorBook,
		TeamSelect,
		Store,
		Crate,
		Achievements,
		Settings,
		Prestige,
		Leaderboards,
		Announcements
	};
	/// <summary>
	/// FEScreenChanged carries the screen with its open state; FEScreenAction carries only the open
	/// state and is used by the per-screen events.
	/// </summary>
	public delegate void FEScreenChanged(FEScreen screen, bool open);
	public delegate void FEScreenAction(bool open);

	public event FEScreenAction OnVanMenu;
	public event FEScreenAction OnSurvivorBook;
	public event FEScreenAction OnTeamSelect;
	public event FEScreenChanged OnFrontEndMenuChanged;
	/// <summary>
	/// Raises the general change event for every screen, then a screen-specific event only for Van,
	/// SurvivorBook and TeamSelect; the other screens reach listeners only through
	/// OnFrontEndMenuChanged.
	/// </summary>
	public void OnFrontEndMenu(FEScreen screen, bool open)
	{
		if (null != OnFrontEndMenuChanged) { OnFrontEndMenuChanged(screen, open); }

		switch (screen)
		{
			case FEScreen.Van:
			{
				if (null != OnVanMenu) { OnVanMenu(open); }
				break;
			}
			case FEScreen.SurvivorBook:
			{
				if (null != OnSurvivorBook) { OnSurvivorBook(open); }
				break;
			}
			case FEScreen.TeamSelect:
			{
				if (null != OnTeamSelect) { OnTeamSelect(open); }
				break;
			}
		}
	}

	public enum SurvivorUpgradeType
	{
		Rank,
		Level,
		Active,
		Passive,
		Gun
	}
	public delegate void SurvivorUpgradedAction(SurvivorUpgradeType type, string id);

	public event SurvivorUpgradedAction OnSurvivorUpgraded;
	/// <summary>
	/// Sends the upgrade_purchase analytics event on every call, with or without subscribers, and
	/// without passing the type or id.
	/// </summary>
	public void SurvivorUpgraded(SurvivorUpgradeType type, string id)
	{
		if (null != OnSurvivorUpgraded) { OnSurvivorUpgraded(type, id); }

		AnalyticsManager.Instance.CustomEvent("upgrade_purchase", null);
	}

	public enum VanModuleUpgradeType
	{
		Buy,
		Sell,
		Upgrade
	}
	public delegate void VanModuleUpgradeAction(VanModuleUpgradeType type, string id);

	public event VanModuleUpgradeAction OnVanModuleUpgraded;
	public void VanModuleUpgraded(VanModuleUpgradeType type, string id)
	{
		if (null != OnVanModuleUpgraded) { OnVanModuleUpgraded(type, id); }
	}

	public delegate void CrateLevelRewardAction();

	public event CrateLevelRewardAction OnCrateAwarded;
	public void CrateAwarded()
	{
		if (null != OnCrateAwarded) { OnCrateAwarded(); }
	}

	public delegate void CratePurchasedAction(string id);

	public event CratePurchasedAction OnCratePurchased;
	public void CratePurchased(string id)
	{
		if (null != OnCratePurchased) { OnCratePurchased(id); }
	}

	/// <summary>
	/// Passes reveal progress as current out of max; neither value is checked here.
	/// </summary>
	public delegate void CrateRevealAction(int current, int max);

	public event CrateRevealAction OnCrateReveal;
	public void CrateReveal(int current, int max)
	{
		if (null != OnCrateReveal) { OnCrateReveal(current, max); }
	}

	public enum Button
	{
		UseActive
	}
	public delegate void PressButtonAction(Button button);

	public event PressButtonAction OnPressedButton;
	public void ButtonPressed(Button button)
	{
		if (null != OnPressedButton) { OnPressedButton(button); }
	}

	public delegate void AssetBundleAction(string id);

	public event AssetBundleAction OnAssetBundleFailed;
	public void AssetBundleFailed(string id)
	{
		if (null != OnAssetBundleFailed) { OnAssetBundleFailed(id); }
	}

	public delegate void AchievementAction(bool hasUnclaimed);

	public event AchievementAction OnAchievementChanged;
	public void AchievementChanged(bool hasUnclaimed)
	{
		if (null != OnAchievementChanged) { OnAchievementChanged(hasUnclaimed); }
	}
}
