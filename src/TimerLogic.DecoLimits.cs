/*
 * Tracks stage progress against a ladder of eighteen stage thresholds, grants the deco buttons
 * tied to each newly passed threshold, and sets camera borders and upper-border colors from the
 * current world, chapter and stage. UpdateDecoLimitsAndButtons reads currentStage and
 * lastDecoLimitReached from the shared WorldDataHandler singleton, writes the new level back to
 * it, and keeps the next threshold in nextDecoPointLimit. Buttons in allDecoItemButtonsList are
 * found by name and unlocked or given a higher block limit, and the count of newly unlocked ones
 * is handed to inGameMenuLogic. The camera-border helpers move values between fields of this
 * class, UnlockWorlds writes one flag to ConsistentDataHandler, and GetActiveUpperBorderColor is a
 * lookup on chapter, stage and type.
 */
using System;
using UnityEngine;

public partial class TimerLogic : MonoBehaviour
{
	/// <summary>
	/// When justLoaded is false, advances the deco-limit level; when it is true, only recomputes
	/// nextDecoPointLimit from the saved level. Levels run from 1 to 18 and are stored in
	/// lastDecoLimitReached, and level k counts as reached once currentStage is at least limitk. A
	/// normal call awards every level passed since the last call in one pass, updates the buttons
	/// and sends analytics events. A load call awards nothing and touches no button or counter, so
	/// a threshold crossed before loading is only granted on the next normal call.
	/// </summary>
	private void UpdateDecoLimitsAndButtons(bool justLoaded)
	{
		// Counts only buttons that go from locked to unlocked during this call; raising the block
		// limit of a button that is already unlocked does not add to it.
		int newItemsCount = 0;
		// Default-mode thresholds for levels 1 to 18, in non-decreasing order so the cascade below
		// can pass several in one call. limit1 and limit2 are equal, so a normal call that finds
		// level 0 and stage 7 or more grants levels 1 and 2 together.
		int limit1 = 7;
		int limit2 = 7;
		int limit3 = 8;
		int limit4 = 11;
		int limit5 = 15;
		int limit6 = 20;
		int limit7 = 25;
		int limit8 = 30;
		int limit9 = 35;
		int limit10 = 40;
		int limit11 = 45;
		int limit12 = 50;
		int limit13 = 60;
		int limit14 = 70;
		int limit15 = 80;
		int limit16 = 90;
		int limit17 = 100;
		int limit18 = 101;
		// Game mode 2 uses lower thresholds, again with the first two equal (3 and 3), and ends at
		// 100 instead of 101. The mode is read on every call, so the ladder follows the current
		// mode and not the mode in force when earlier levels were stored.
		if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
		{
			limit1 = 3;
			limit2 = 3;
			limit3 = 4;
			limit4 = 6;
			limit5 = 9;
			limit6 = 12;
			limit7 = 15;
			limit8 = 20;
			limit9 = 25;
			limit10 = 30;
			limit11 = 35;
			limit12 = 40;
			limit13 = 50;
			limit14 = 60;
			limit15 = 70;
			limit16 = 80;
			limit17 = 90;
			limit18 = 100;
		}
		// One flag per level, set only for levels newly reached in this call; the button loop
		// reads them, so each grant is given once per crossing and not on every call.
		bool reached1 = false;
		bool reached2 = false;
		bool reached3 = false;
		bool reached4 = false;
		bool reached5 = false;
		bool reached6 = false;
		bool reached7 = false;
		bool reached8 = false;
		bool reached9 = false;
		bool reached10 = false;
		bool reached11 = false;
		bool reached12 = false;
		bool reached13 = false;
		bool reached14 = false;
		bool reached15 = false;
		bool reached16 = false;
		bool reached17 = false;
		bool reached18 = false;
		// Nothing reached yet and still below the first threshold: only the target is set. This
		// test comes before justLoaded is checked, so it applies on both paths and raises no flag.
		if (WorldDataHandler.worldDataHandler.lastDecoLimitReached == 0 && WorldDataHandler.worldDataHandler.currentStage < limit1)
		{
			this.nextDecoPointLimit = limit1;
		}
		else if (!justLoaded)
		{
			// These ifs are not chained with else, and each raises lastDecoLimitReached before the
			// next is tested, so one call can climb several levels. Example in the default mode
			// with level 3 stored and stage 16: level 4 (limit 11) and level 5 (limit 15) pass,
			// level 6 (limit 20) does not, leaving lastDecoLimitReached 5, nextDecoPointLimit 20
			// and flags 4 and 5 set. Each test needs the stored level to be below k, so a stored
			// level is never lowered here.
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 1 && WorldDataHandler.worldDataHandler.currentStage >= limit1)
			{
				this.nextDecoPointLimit = limit2;
				reached1 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 1;
				// The event is sent only when the analytics handler exists and its
				// useFlurryAnalytics flag is on; otherwise the level is still recorded and only
				// the event is skipped.
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 1");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 2 && WorldDataHandler.worldDataHandler.currentStage >= limit2)
			{
				this.nextDecoPointLimit = limit3;
				reached2 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 2;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 2");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 3 && WorldDataHandler.worldDataHandler.currentStage >= limit3)
			{
				this.nextDecoPointLimit = limit4;
				reached3 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 3;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 3");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 4 && WorldDataHandler.worldDataHandler.currentStage >= limit4)
			{
				this.nextDecoPointLimit = limit5;
				reached4 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 4;
				// Levels 4, 8 and 16 also call UnlockAchievement, with 16, 17 and 18 respectively
				// and false, and only on the call that crosses that level.
				ConsistentDataHandler.consistentDataHandler.UnlockAchievement(16, false);
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 4");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 5 && WorldDataHandler.worldDataHandler.currentStage >= limit5)
			{
				this.nextDecoPointLimit = limit6;
				reached5 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 5;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 5");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 6 && WorldDataHandler.worldDataHandler.currentStage >= limit6)
			{
				this.nextDecoPointLimit = limit7;
				reached6 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 6;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 6");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 7 && WorldDataHandler.worldDataHandler.currentStage >= limit7)
			{
				this.nextDecoPointLimit = limit8;
				reached7 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 7;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 7");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 8 && WorldDataHandler.worldDataHandler.currentStage >= limit8)
			{
				this.nextDecoPointLimit = limit9;
				reached8 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 8;
				ConsistentDataHandler.consistentDataHandler.UnlockAchievement(17, false);
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 8");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 9 && WorldDataHandler.worldDataHandler.currentStage >= limit9)
			{
				this.nextDecoPointLimit = limit10;
				reached9 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 9;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 9");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 10 && WorldDataHandler.worldDataHandler.currentStage >= limit10)
			{
				this.nextDecoPointLimit = limit11;
				reached10 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 10;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 10");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 11 && WorldDataHandler.worldDataHandler.currentStage >= limit11)
			{
				this.nextDecoPointLimit = limit12;
				reached11 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 11;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 11");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 12 && WorldDataHandler.worldDataHandler.currentStage >= limit12)
			{
				this.nextDecoPointLimit = limit13;
				reached12 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 12;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 12");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 13 && WorldDataHandler.worldDataHandler.currentStage >= limit13)
			{
				this.nextDecoPointLimit = limit14;
				reached13 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 13;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 13");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 14 && WorldDataHandler.worldDataHandler.currentStage >= limit14)
			{
				this.nextDecoPointLimit = limit15;
				reached14 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 14;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 14");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 15 && WorldDataHandler.worldDataHandler.currentStage >= limit15)
			{
				this.nextDecoPointLimit = limit16;
				reached15 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 15;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 15");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 16 && WorldDataHandler.worldDataHandler.currentStage >= limit16)
			{
				this.nextDecoPointLimit = limit17;
				reached16 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 16;
				ConsistentDataHandler.consistentDataHandler.UnlockAchievement(18, false);
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 16");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 17 && WorldDataHandler.worldDataHandler.currentStage >= limit17)
			{
				this.nextDecoPointLimit = limit18;
				reached17 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 17;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 17");
				}
			}
			if (WorldDataHandler.worldDataHandler.lastDecoLimitReached < 18 && WorldDataHandler.worldDataHandler.currentStage >= limit18)
			{
				// Level 18 ends the ladder: nextDecoPointLimit becomes -1 instead of a stage
				// number, and no test here can pass again once lastDecoLimitReached is 18.
				this.nextDecoPointLimit = -1;
				reached18 = true;
				WorldDataHandler.worldDataHandler.lastDecoLimitReached = 18;
				if (AnalyticsHandler.analyticsHandler != null && AnalyticsHandler.analyticsHandler.useFlurryAnalytics)
				{
					AnalyticsHandler.analyticsHandler.analyticsService.LogEvent("Deco limit reached: 18");
				}
			}
		}
		else
		{
			// Load path: the saved lastDecoLimitReached is mapped to the threshold of the level
			// after it, without comparing it to currentStage, without setting flags and without
			// analytics.
			switch (WorldDataHandler.worldDataHandler.lastDecoLimitReached)
			{
			case 1:
				this.nextDecoPointLimit = limit2;
				break;
			case 2:
				this.nextDecoPointLimit = limit3;
				break;
			case 3:
				this.nextDecoPointLimit = limit4;
				break;
			case 4:
				this.nextDecoPointLimit = limit5;
				break;
			case 5:
				this.nextDecoPointLimit = limit6;
				break;
			case 6:
				this.nextDecoPointLimit = limit7;
				break;
			case 7:
				this.nextDecoPointLimit = limit8;
				break;
			case 8:
				this.nextDecoPointLimit = limit9;
				break;
			case 9:
				this.nextDecoPointLimit = limit10;
				break;
			case 10:
				this.nextDecoPointLimit = limit11;
				break;
			case 11:
				this.nextDecoPointLimit = limit12;
				break;
			case 12:
				this.nextDecoPointLimit = limit13;
				break;
			case 13:
				this.nextDecoPointLimit = limit14;
				break;
			case 14:
				this.nextDecoPointLimit = limit15;
				break;
			case 15:
				this.nextDecoPointLimit = limit16;
				break;
			case 16:
				this.nextDecoPointLimit = limit17;
				break;
			case 17:
				this.nextDecoPointLimit = limit18;
				break;
			case 18:
				this.nextDecoPointLimit = -1;
				break;
			default:
				// Reached for a stored 0 when the stage is already at or past limit1, and for any
				// value outside 1 to 18; the target points back at the first threshold and the
				// stored level itself is left unchanged.
				this.nextDecoPointLimit = limit1;
				break;
			}
		}
		// On a load call the buttons and newDecoItemsCount are left as they are, since no flag can
		// be set on that path.
		if (!justLoaded)
		{
			// Each world has its own button names and amounts per level; world 1 is handled here
			// and world 2 below. In any other world no button changes, but newDecoItemsCount is
			// still set, to 0.
			if (WorldDataHandler.worldDataHandler.currentWorld == 1)
			{
				// True whenever any flag is set, because setting a flag also sets
				// lastDecoLimitReached to at least 1.
				if (WorldDataHandler.worldDataHandler.lastDecoLimitReached > 0)
				{
					// Every button is tested against every flag, so a button matched by several
					// levels crossed in the same call receives each grant in turn.
					foreach (AdvancedBuildingBlockButton advancedBuildingBlockButton in this.allDecoItemButtonsList)
					{
						// Each grant follows the same three steps: a locked button is unlocked and
						// counted, a button without unlimitedUse has its blockLimit raised by the
						// level's amount, and HandleMenuVisibility(true) is called in every case.
						// Names are compared with string Equals, which is exact and
						// case-sensitive, so a button whose name differs gets no grant and raises
						// no error.
						if (reached1 && advancedBuildingBlockButton.name.Equals("Color Picker Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								// A button that was already unlocked still receives the extra
								// limit, which adds to what it had; an unlimitedUse button gets no
								// limit change but is still unlocked and shown.
								advancedBuildingBlockButton.blockLimit += 20;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached2 && advancedBuildingBlockButton.name.Equals("Garland Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 2;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached3 && advancedBuildingBlockButton.name.Equals("Banner Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 4;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached4 && advancedBuildingBlockButton.name.Equals("Clock Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 2;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						// Large Flag Pole Button is named at level 5 and again at level 10 in
						// world 1: it gets 6 at level 5 and 2 at level 10, or 8 in one call if
						// both levels are crossed together, and counts toward newItemsCount only
						// the first time it is unlocked.
						if (reached5 && (advancedBuildingBlockButton.name.Equals("Small Flag Button") || advancedBuildingBlockButton.name.Equals("Large Flag Pole Button")))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 6;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached6 && advancedBuildingBlockButton.name.Equals("Window Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 3;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached7 && advancedBuildingBlockButton.name.Equals("Tiled Window Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 2;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached8 && advancedBuildingBlockButton.name.Equals("Tall Banner Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 2;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached9 && advancedBuildingBlockButton.name.Equals("Door Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								// A grant of one; the amounts per level in world 1 range from 1 to
								// 20.
								advancedBuildingBlockButton.blockLimit++;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached10 && (advancedBuildingBlockButton.name.Equals("Big Flag Button") || advancedBuildingBlockButton.name.Equals("Large Flag Pole Button")))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 2;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached11 && advancedBuildingBlockButton.name.Equals("Large Garland Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit++;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached12 && advancedBuildingBlockButton.name.Equals("Chain Of Lights Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit++;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached13 && advancedBuildingBlockButton.name.Equals("Ivy Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 5;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached14 && advancedBuildingBlockButton.name.Equals("Grass Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 5;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached15 && advancedBuildingBlockButton.name.Equals("Branch Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 5;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached16 && advancedBuildingBlockButton.name.Equals("Chimney Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit++;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						if (reached17 && advancedBuildingBlockButton.name.Equals("Telescope Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit++;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
						// World 1 grants Fire Button at level 18, while world 2 grants it at level
						// 17.
						if (reached18 && advancedBuildingBlockButton.name.Equals("Fire Button"))
						{
							if (!advancedBuildingBlockButton.unlocked)
							{
								advancedBuildingBlockButton.unlocked = true;
								newItemsCount++;
							}
							if (!advancedBuildingBlockButton.unlimitedUse)
							{
								advancedBuildingBlockButton.blockLimit += 2;
							}
							advancedBuildingBlockButton.HandleMenuVisibility(true);
						}
					}
				}
			}
			else if (WorldDataHandler.worldDataHandler.currentWorld == 2 && WorldDataHandler.worldDataHandler.lastDecoLimitReached > 0)
			{
				// Same three grant steps as world 1 with a different order of names and amounts;
				// here the level test sits in the else-if condition, so a world-2 call with level
				// 0 skips the loop entirely.
				foreach (AdvancedBuildingBlockButton advancedBuildingBlockButton2 in this.allDecoItemButtonsList)
				{
					// Large Flag Pole Button appears at level 1 (3) and level 4 (2) in this world,
					// so as in world 1 it can collect both amounts.
					if (reached1 && (advancedBuildingBlockButton2.name.Equals("Small Flag Button") || advancedBuildingBlockButton2.name.Equals("Large Flag Pole Button")))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 3;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached2 && advancedBuildingBlockButton2.name.Equals("Color Picker Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							// World 2 gives Color Picker Button 10 at level 2, against 20 at level
							// 1 in world 1.
							advancedBuildingBlockButton2.blockLimit += 10;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached3 && advancedBuildingBlockButton2.name.Equals("Banner Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached4 && (advancedBuildingBlockButton2.name.Equals("Big Flag Button") || advancedBuildingBlockButton2.name.Equals("Large Flag Pole Button")))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached5 && advancedBuildingBlockButton2.name.Equals("Cloth Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached6 && advancedBuildingBlockButton2.name.Equals("Window Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 3;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached7 && advancedBuildingBlockButton2.name.Equals("Tiled Window Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached8 && advancedBuildingBlockButton2.name.Equals("Tall Banner Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached9 && advancedBuildingBlockButton2.name.Equals("Door Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit++;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached10 && advancedBuildingBlockButton2.name.Equals("Large Cloth Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit++;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached11 && advancedBuildingBlockButton2.name.Equals("Ornament Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached12 && advancedBuildingBlockButton2.name.Equals("Sphere Pole Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 5;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached13 && advancedBuildingBlockButton2.name.Equals("Thorns Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 5;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached14 && advancedBuildingBlockButton2.name.Equals("Grass Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 5;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached15 && advancedBuildingBlockButton2.name.Equals("Flower Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 5;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached16 && advancedBuildingBlockButton2.name.Equals("Hut Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached17 && advancedBuildingBlockButton2.name.Equals("Fire Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
					if (reached18 && advancedBuildingBlockButton2.name.Equals("Funnel Button"))
					{
						if (!advancedBuildingBlockButton2.unlocked)
						{
							advancedBuildingBlockButton2.unlocked = true;
							newItemsCount++;
						}
						if (!advancedBuildingBlockButton2.unlimitedUse)
						{
							advancedBuildingBlockButton2.blockLimit += 2;
						}
						advancedBuildingBlockButton2.HandleMenuVisibility(true);
					}
				}
			}
			// Written on every normal call, even when nothing was unlocked, so a call that crosses
			// no new level resets the count to 0 instead of keeping an earlier value.
			this.inGameMenuLogic.newDecoItemsCount = newItemsCount;
		}
	}

	/// <summary>
	/// Copies both temp borders into the current ones together, so the current borders change only
	/// when this runs and then take the last temp values stored.
	/// </summary>
	private void UpdateCameraBorders()
	{
		this.currentBottomCameraBorder = this.tempBottomCameraBorder;
		this.currentTopCameraBorder = this.tempTopCameraBorder;
	}

	/// <summary>
	/// Sets the top camera border from a height, capped at chapterTopCameraBorder: the height is
	/// shifted by topCameraBorderOffset and taken relative to initialStageHeight. Example: offset
	/// 2, borderHeight 30 and initial height 10 give 22; with a chapter top of 20 the border
	/// becomes 20, with 25 it stays 22. It writes currentTopCameraBorder directly, so a later
	/// UpdateCameraBorders call replaces it with tempTopCameraBorder.
	/// </summary>
	private void CalculateCurrentTopCameraBorder(float borderHeight)
	{
		float topBorder = this.topCameraBorderOffset + borderHeight - this.initialStageHeight;
		if (topBorder < this.chapterTopCameraBorder)
		{
			this.currentTopCameraBorder = topBorder;
		}
		else
		{
			// A value equal to the cap also lands here, which gives the same result as the other
			// branch.
			this.currentTopCameraBorder = this.chapterTopCameraBorder;
		}
	}

	/// <summary>
	/// Sets the second entry of worldsUnlocked to 1 once world 1 reaches stage 10; it never clears
	/// the value, so repeated calls leave it at 1.
	/// </summary>
	private void UnlockWorlds()
	{
		if (WorldDataHandler.worldDataHandler.currentWorld == 1 && WorldDataHandler.worldDataHandler.currentStage >= 10)
		{
			ConsistentDataHandler.consistentDataHandler.worldsUnlocked[1] = 1;
		}
	}

	/// <summary>
	/// Returns the upper-border color for the given type from the current chapter and stage.
	/// Chapter 6 or later returns one fixed color for every type; otherwise type 1 changes color
	/// every five stages, type 2 every stage in a ten-stage cycle, and type 3 every five stages
	/// with its own shade for each twentieth stage. All colors use the three-argument Color
	/// constructor or Color.cyan, so alpha is always 1.
	/// </summary>
	public Color GetActiveUpperBorderColor(int type)
	{
		if (WorldDataHandler.worldDataHandler.currentChapter >= 6)
		{
			return new Color(0f, 0.42f, 0.42f);
		}
		// Kept for any type other than 1, 2 or 3, including 0 and negative values.
		Color color = new Color(0f, 0.25f, 0.25f);
		if (type == 1)
		{
			// Twenty-stage cycle tested from the top: remainders 16 to 19 and 0 take the first
			// color, 11 to 15 the second, 6 to 10 the third and 1 to 5 the last. Example: stage 37
			// gives 17 and stage 40 gives 0, both taking the first color. A negative stage gives a
			// negative remainder and falls through to the last branch.
			int stageInCycle = WorldDataHandler.worldDataHandler.currentStage % 20;
			if (stageInCycle == 0 || stageInCycle > 15)
			{
				color = new Color(0.25f, 0f, 0.125f);
			}
			else if (stageInCycle > 10)
			{
				color = new Color(0.25f, 0.22f, 0f);
			}
			else if (stageInCycle > 5)
			{
				color = new Color(0.125f, 0f, 0.25f);
			}
			else
			{
				color = new Color(0f, 0.42f, 0.42f);
			}
		}
		else if (type == 2)
		{
			// One color per last digit of the stage; remainder 0, every tenth stage, and negative
			// remainders reach Color.cyan. Example: stage 23 gives 3.
			switch (WorldDataHandler.worldDataHandler.currentStage % 10)
			{
			case 1:
				color = new Color(1f, 0.445f, 0f);
				break;
			case 2:
				color = new Color(1f, 0f, 0.379f);
				break;
			case 3:
				color = new Color(0.535f, 0f, 1f);
				break;
			case 4:
				color = new Color(0.391f, 1f, 0f);
				break;
			case 5:
				color = new Color(1f, 0.25f, 0f);
				break;
			case 6:
				color = new Color(0f, 0.684f, 1f);
				break;
			case 7:
				color = new Color(0f, 1f, 0.625f);
				break;
			case 8:
				color = new Color(1f, 0f, 0.945f);
				break;
			case 9:
				color = new Color(1f, 0.875f, 0f);
				break;
			default:
				color = Color.cyan;
				break;
			}
		}
		else if (type == 3)
		{
			// Twenty-stage cycle in blocks of five sharing a color, 1 to 5, 6 to 10, 11 to 15 and
			// 16 to 19, while remainder 0 has its own color. Example: stage 47 gives 7 and the
			// second block's color.
			switch (WorldDataHandler.worldDataHandler.currentStage % 20)
			{
			case 1:
				color = new Color(0f, 0.75f, 0.75f);
				break;
			case 2:
				color = new Color(0f, 0.75f, 0.75f);
				break;
			case 3:
				color = new Color(0f, 0.75f, 0.75f);
				break;
			case 4:
				color = new Color(0f, 0.75f, 0.75f);
				break;
			case 5:
				color = new Color(0f, 0.75f, 0.75f);
				break;
			case 6:
				color = new Color(0.625f, 0.34375f, 1f);
				break;
			case 7:
				color = new Color(0.625f, 0.34375f, 1f);
				break;
			case 8:
				color = new Color(0.625f, 0.34375f, 1f);
				break;
			case 9:
				color = new Color(0.625f, 0.34375f, 1f);
				break;
			case 10:
				color = new Color(0.625f, 0.34375f, 1f);
				break;
			case 11:
				color = new Color(0.875f, 0.67f, 0.2148f);
				break;
			case 12:
				color = new Color(0.875f, 0.67f, 0.2148f);
				break;
			case 13:
				color = new Color(0.875f, 0.67f, 0.2148f);
				break;
			case 14:
				color = new Color(0.875f, 0.67f, 0.2148f);
				break;
			case 15:
				color = new Color(0.875f, 0.67f, 0.2148f);
				break;
			case 16:
				color = new Color(0.8281f, 0f, 0.3332f);
				break;
			case 17:
				color = new Color(0.8281f, 0f, 0.3332f);
				break;
			case 18:
				color = new Color(0.8281f, 0f, 0.3332f);
				break;
			case 19:
				color = new Color(0.8281f, 0f, 0.3332f);
				break;
			// Every remainder from 0 to 19 has a case, so this default is reached only for a
			// negative stage and repeats the first block's color. Its place before case 0 does not
			// matter, since switch sections are selected by value, not by order.
			default:
				color = new Color(0f, 0.75f, 0.75f);
				break;
			case 0:
				color = new Color(0f, 1f, 0.79f);
				break;
			}
		}
		// Every branch under types 1, 2 and 3 assigns color, so the starting default survives only
		// for other type values.
		return color;
	}
}
