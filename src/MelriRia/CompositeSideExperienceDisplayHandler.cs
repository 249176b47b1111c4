/*
 * Routes side-experience events to displayer lists keyed by machine view: one list per child
 * MachineView, built from that child's settings entry, and one for the composite view, built from
 * the full settings. Most broadcast methods go through runActionOnDict, which applies one action
 * to every list, so each displayer in any list sees each event. The CompositeResultSet overload of
 * displayInitialState and handleWin instead filter by key, and the two query methods scan every
 * displayer.
 */
using System;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	public class CompositeSideExperienceDisplayHandler : ISideExperienceDisplayHandler 
	{

		/// <summary>
		/// Keys are object references: each child view plus the composite view itself.
		/// </summary>
		private Dictionary<IMachineView, List<ISideExperienceDisplayer>> viewToExperiencesListDict = new Dictionary<IMachineView, List<ISideExperienceDisplayer>>();

		private IMachineView compositeView;

		public CompositeSideExperienceDisplayHandler (IMachineView view, MachineSettings settings, SideExperienceDisplayersManager.sideExperienceDisplayersDataPack dataPack)
		{
			// The view must be a CompositeMachineView, and each child's machineViewID must index
			// MACHINE_SETTINGS_LIST, because that entry supplies the child's displayer settings.
			foreach (IMachineView childView in (view as CompositeMachineView).getMachineViews())
			{
				this.viewToExperiencesListDict.Add(childView, SideExperienceDisplayersManager.setSideExperiences(settings.MACHINE_SETTINGS_LIST[(childView as MachineView).machineViewID], dataPack));
			}
			// The composite gets displayers from the top-level settings; addStageData later
			// appends to this same list.
			this.viewToExperiencesListDict.Add(view, SideExperienceDisplayersManager.setSideExperiences(settings, dataPack));
			this.compositeView = view;
		}

		
		/// <summary>
		/// A plain ResultSet goes to every displayer in every list, the composite's included.
		/// </summary>
		public void displayInitialState(ResultSet resultSet)
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
					foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
				{
					sideExperienceDisplayer.DisplayInitialState(resultSet);
				}
				});
		}

		/// <summary>
		/// Only displayers under the composite key receive the composite result set; child lists
		/// get an initial state only through the ResultSet overload.
		/// </summary>
		public void displayInitialState(CompositeResultSet resultSet)
		{
			foreach (IMachineView view in this.viewToExperiencesListDict.Keys) {
				if (view.GetType() == typeof(CompositeMachineView)) 
				{
					foreach (ISideExperienceDisplayer sideExperienceDisplayer in this.viewToExperiencesListDict[view])
					{
						sideExperienceDisplayer.DisplayInitialState(resultSet);
					}
				}
			}
		}

		public void addStageData(ChallengeDisplayer sideExperienceDisplayer)
		{
			// The displayer is added only to the composite's list, so broadcast methods reach it
			// once.
			this.viewToExperiencesListDict[this.compositeView].Add(sideExperienceDisplayer);
		}

		public void handleSpinEnd()
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
			foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
			{
				sideExperienceDisplayer.DisplaySideExperienceOnSpinEnd();
			}
				});
		}

		public void handleAutoSpin(bool isAutoSpinOn)
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
					foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
					{
						sideExperienceDisplayer.OnAutoSpinStatusChanged(isAutoSpinOn);
					}
				});
		}

		public void handleBetDownPressed()
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
					foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
					{
						sideExperienceDisplayer.onBetDownPressed();
					}
				});
		}

		public void handleBetUpPressed()
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
					foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
					{
						sideExperienceDisplayer.onBetUpPressed();
					}
				});
		}

		public void handleMaxBetPressed()
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
					foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
					{
						sideExperienceDisplayer.onMaxBetPressed();
					}
				});
		}

		/// <summary>
		/// Scans every displayer with no early exit, so each one's shouldPromptProgressLossOnExit
		/// is called; any true answer makes the result true.
		/// </summary>
		public bool shouldPromptProgressLoss()
		{
			bool shouldPrompt = false;

			foreach (IMachineView view in this.viewToExperiencesListDict.Keys) {
				foreach (ISideExperienceDisplayer sideExperienceDisplayer in this.viewToExperiencesListDict[view])
				{
					if (sideExperienceDisplayer.shouldPromptProgressLossOnExit())
			        {
				shouldPrompt = true;
					}
				}
			}
			return shouldPrompt;
		}

		public void handleMachineExit()
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
				foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
				{
					sideExperienceDisplayer.OnMachineExit();
				}
				});
		}

		/// <summary>
		/// Asks each displayer for exit-context stage data and keeps the first non-null answer;
		/// each later non-null answer only logs an error. Example: if displayers yield null, A, B,
		/// the result is A and one error is logged.
		/// </summary>
		public IStageData handleExitStageData()
		{
			IStageData finalStageData = null;
			IStageData responseExistsStageData = null;
			foreach (IMachineView view in this.viewToExperiencesListDict.Keys) {
				foreach (ISideExperienceDisplayer sideExperienceDisplayer in this.viewToExperiencesListDict[view])
				{
					finalStageData = sideExperienceDisplayer.getStageDataByContext(MachineStageDataContext.EXIT_MACHINE);
					if (finalStageData != null)
					{
						if (responseExistsStageData == null)
						{
							responseExistsStageData = finalStageData;
						}
						else 
						{
							LogManager.sharedManager.LogError("Stage Response is already taken by a different SideExperience, we currently only support singular response");
	                }
					}
				}
			}
			return responseExistsStageData;
		}

		public void handleSpinStart(ISpinResult spinResult)
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
				{
				foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
				{
					sideExperienceDisplayer.DisplaySideExperienceOnSpinStart(spinResult);
				}
				});
		}

		/// <summary>
		/// Each displayer handles the follow-up spin before its flags are read; a callback runs
		/// once per flagging displayer, so two flagging displayers call it twice.
		/// </summary>
		public void handleNextSpinRequest(ISpinResult spinResult, Action shouldDisableQuickspin, Action shouldDisableStopSpin)
		{
			this.runActionOnDict((List<ISideExperienceDisplayer> sideExperienceDisplayers) =>
		{
				foreach (ISideExperienceDisplayer sideExperienceDisplayer in sideExperienceDisplayers)
				{
					sideExperienceDisplayer.DisplaySideExperienceOnFollowUpSpin(spinResult);
					if (sideExperienceDisplayer.shouldDisableQuickSpin == true)
					{
						shouldDisableQuickspin ();
					}
					if (sideExperienceDisplayer.shouldDisableStopSpin == true)
					{
						shouldDisableStopSpin ();
					}
				}

				});
		}

		/// <summary>
		/// Only the list whose key is the same reference as machineView gets winAction, so a win
		/// reported for the composite view reaches only the composite's displayers.
		/// </summary>
		public void handleWin(IMachineView machineView, Action<ISideExperienceDisplayer, IMachineView> winAction)
		{
			foreach (IMachineView view in this.viewToExperiencesListDict.Keys) {
				if (view == machineView) {
					foreach (ISideExperienceDisplayer sideExperienceDisplayer in this.viewToExperiencesListDict [view]) {
						winAction (sideExperienceDisplayer, view);
					}
				}
			}
		}

		/// <summary>
		/// Applies the action to every key's list, including the composite's.
		/// </summary>
		private void runActionOnDict(Action<List<ISideExperienceDisplayer>> displayersAction)
		{
			foreach (IMachineView view in this.viewToExperiencesListDict.Keys) {
				displayersAction (this.viewToExperiencesListDict[view]);
			}
		}
	}
}
