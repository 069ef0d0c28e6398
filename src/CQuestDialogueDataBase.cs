/*
 * Runs an NPC's branching conversation: a quest JSON string is parsed into dialogue1, and its
 * stories are shown one at a time in the shared dialogue panel that CGameManager owns.
 * ShowDialogue opens the panel and calls LoadDialogue, which types the story text through the
 * LoadTextBySymbols coroutine and shows up to six answer options filtered by CheckIfCanAddOption.
 * The six CUIQuestDialogueControls route clicks back to OptionClick. OptionClick runs the option's
 * comma-separated commands to jump between stories, change quests, inventory, fuel and scene
 * objects, or close the panel. The current JSON is mirrored into
 * worldObject.parameters.stringVarible01, and ShowDialogue reloads from it each time it is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;

public class CQuestDialogueDataBase : MonoBehaviour {

	public TextAutoTranslate npcName;
	public CQuestSpeechMarker speechMarker;
	/// <summary>
	/// Start loads this only when currentQuestJson is still empty at that point.
	/// </summary>
	public string defaultQuestJson;
	/// <summary>
	/// Holds the JSON most recently accepted by LoadQuestDialogue or by a nextstory or addquest
	/// command.
	/// </summary>
	[HideInInspector]
	public string currentQuestJson;

	[HideInInspector]
	public CQuestDataBase questDataBase;
	[HideInInspector]
	public GameObject recieverObject;
	[HideInInspector]
	public CQuestDialogue dialogue1;
	public List<CQuestDialogueInteractiveObject> questObjects;
	public CWorldObjectBase worldObject;


	private CGameManager gameManager;
	/// <summary>
	/// Holds the story last found by LoadDialogue; OptionClick reads its option commands and does
	/// nothing while it is null.
	/// </summary>
	private JSONQuestDataItem currentStory;

	[FMODUnity.EventRefAttribute]
	public string FMODEvent_speech_sound;
	/// <summary>
	/// Created once in Awake and started again at every character step of the typing coroutine.
	/// </summary>
	private FMOD.Studio.EventInstance FMODEventInstance_speech_sound;

	public CAIBase npc;

	/// <summary>
	/// LoadDialogue sets this when the command of any shown option contains exit.
	/// </summary>
	public bool couldCloseNow;
	/// <summary>
	/// Stays true while LockDialogue runs; ShowDialogue returns at once while it is set.
	/// </summary>
	private bool dialogueLocked;
	
	public List<CQuestStatusDialogue> storySwitchers = new List<CQuestStatusDialogue>();
	/// <summary>
	/// Id of the story shown when the panel opens; jump commands change it, and CloseDialogue
	/// resets it to 1.
	/// </summary>
	private int curentStoryIndex = 1;

	public void OnEnable () {
	}


	//UI элемент квеста
	public void Awake () {
		// The manager is found by GameObject name, and the shared panel and its six option slots
		// start hidden.
		gameManager = GameObject.Find ("GAMEMANAGER").GetComponent<CGameManager>();
		questDataBase = gameManager.questDataBase;
		recieverObject = gameManager.questDataBase.gameObject;
		FMODEventInstance_speech_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_speech_sound);
		// dialogue1 must exist before Start, LoadQuestDialogueWorld or ShowDialogue call
		// LoadFromJson on it.
		dialogue1 = new CQuestDialogue();

		gameManager.uiQuestDialogue.SetActive(false);
		gameManager.uiQuestDialogueOption1.SetActive(false);
		gameManager.uiQuestDialogueOption2.SetActive(false);
		gameManager.uiQuestDialogueOption3.SetActive(false);
		gameManager.uiQuestDialogueOption4.SetActive(false);
		gameManager.uiQuestDialogueOption5.SetActive(false);
		gameManager.uiQuestDialogueOption6.SetActive(false);
	}

	void Start() {
		// Loads the default only when no JSON was set earlier, so a conversation already loaded
		// through LoadQuestDialogueWorld is kept.
		if (currentQuestJson.Length == 0) {
			LoadQuestDialogue (defaultQuestJson);
			if (speechMarker != null) {
				speechMarker.UpdateMarkers ();
			}
		}
	}

	/// <summary>
	/// Re-applies the JSON stored in worldObject.parameters.stringVarible01 and refreshes the
	/// speech marker.
	/// </summary>
	public void LoadQuestDialogueWorld() {
		LoadQuestDialogue (worldObject.parameters.stringVarible01);
		if (speechMarker != null) {
            speechMarker.UpdateMarkers();
		}
	}


	public void LoadQuestDialogue(string jsonFile) {
		// Empty input is ignored, and so is any string containing deprecated. Otherwise the JSON
		// is parsed into dialogue1 and written back to the world object, where a later
		// ShowDialogue or LoadQuestDialogueWorld finds it.
		if (jsonFile.Length > 0) {
			if (jsonFile.Contains ("deprecated")) {
				return;
			} else {
				currentQuestJson = jsonFile;
				dialogue1.LoadFromJson (currentQuestJson);
				worldObject.parameters.stringVarible01 = currentQuestJson;
			}
		}
	}

	public void TryToCloseDialogue() {
		CloseDialogue();
	}

	public void CloseDialogue() {
		// Releases the mouse raycast lock, ends the NPC's speaking state, hides the panel and
		// calls playerInventory.CloseQuests. Resetting curentStoryIndex to 1 makes the next
		// ShowDialogue start from story 1.
		gameManager.playerInteraction.LockMouseRaycast (false);
		if (npc != null) {
			npc.InitiateSpeak (false, null);
		}

		gameManager.uiQuestDialogue.SetActive(false);
		gameManager.playerInventory.CloseQuests();
		curentStoryIndex = 1;
	}

	//показ UI диалогов
	public void ShowDialogue() {
		// Opening is refused during the lock after an exit and while the building UI is active.
		if (dialogueLocked) {
			return;
		}
		if (CGameManager.manager.playerInventory.uiBuilding.activeInHierarchy) {
			return;
		}

		if (npc != null) {
			npc.InitiateSpeak (true, this);
		}

		// Reloading the stored JSON on every call means a nextstory or addquest change takes
		// effect the next time the player talks.
		if (worldObject.parameters.stringVarible01.Length > 0) {
			LoadQuestDialogue (worldObject.parameters.stringVarible01);
		}


		// If the panel is already open, only the NPC state and the JSON are refreshed; the story,
		// option bindings and name are set up only on the call that opens it.
		if (gameManager.uiQuestDialogue.activeInHierarchy) {
		} else {
			gameManager.playerInteraction.LockMouseRaycast(true);
			gameManager.uiQuestDialogue.SetActive(true);
			gameManager.playerInteraction.LockActions(true);
			gameManager.playerInteraction.LockMouse (true);
			gameManager.playerInteraction.LockMouseRaycastNow (true);
			
			// If the story has no option text at all, LoadDialogue closes the panel again right
			// away.
			LoadDialogue(curentStoryIndex);
			
			// All six option controls point at this component, so their clicks reach this
			// conversation's OptionClick.
			gameManager.uiQuestDialogueControls1.currentQuestDialogueBase = this;
			gameManager.uiQuestDialogueControls2.currentQuestDialogueBase = this;
			gameManager.uiQuestDialogueControls3.currentQuestDialogueBase = this;
			gameManager.uiQuestDialogueControls4.currentQuestDialogueBase = this;
			gameManager.uiQuestDialogueControls5.currentQuestDialogueBase = this;
			gameManager.uiQuestDialogueControls6.currentQuestDialogueBase = this;

			if (npcName != null) {
				gameManager.uiQuestDialogueNameText.text = npcName.currentTranslation;
            } else {
                gameManager.uiQuestDialogueNameText.text = string.Empty;
            }

			CGameManager.manager.currentQuestDialogueBase = this;
		}
	}



	public void LoadDialogue(int storyId) {
		// Every option slot is hidden before the story is looked up. An unknown storyId therefore
		// leaves the old text with no options and currentStory unchanged.
		couldCloseNow = false;

		gameManager.uiQuestDialogueOption1.SetActive(false);
		gameManager.uiQuestDialogueOption2.SetActive(false);
		gameManager.uiQuestDialogueOption3.SetActive(false);
		gameManager.uiQuestDialogueOption4.SetActive(false);
		gameManager.uiQuestDialogueOption5.SetActive(false);
		gameManager.uiQuestDialogueOption6.SetActive(false);


		JSONQuestDataItem storyToLoad = null;
		// Takes the first story whose id matches.
		foreach (JSONQuestDataItem story in dialogue1.quest.stories) {
			if (story.id == storyId) {
				storyToLoad = story;
				break;
			}
		}
		if (storyToLoad == null)
			return;
		currentStory = storyToLoad;

		

		// Stops every coroutine on this component, including an unfinished typing animation,
		// before the new text starts typing into the same field.
		StopAllCoroutines();
		StartCoroutine(LoadTextBySymbols(gameManager.uiQuestDialogueStoryText, storyToLoad.story));
		// An option is shown when its text is non-empty, its command is not exactly disabled (the
		// marker LockOptionsWithMoveTo writes) and its precommand passes CheckIfCanAddOption. A
		// shown option whose command contains exit marks the dialogue as closable. The same three
		// checks repeat for options 2 to 6.
		if (storyToLoad.option1story.Length > 0 && !storyToLoad.option1command.Equals("disabled") && CheckIfCanAddOption(storyToLoad.option1precommand)) {
			gameManager.uiQuestDialogueOption1Text.text = storyToLoad.option1story;
			gameManager.uiQuestDialogueOption1.SetActive(true);
			if (storyToLoad.option1command.Contains("exit")) {
				couldCloseNow = true;
			}
		}

		if (storyToLoad.option2story.Length > 0 && !storyToLoad.option2command.Equals("disabled") && CheckIfCanAddOption(storyToLoad.option2precommand)) {
			gameManager.uiQuestDialogueOption2Text.text = storyToLoad.option2story;
			gameManager.uiQuestDialogueOption2.SetActive(true);
			if (storyToLoad.option2command.Contains("exit")) {
				couldCloseNow = true;
			}
		}

		if (storyToLoad.option3story.Length > 0 && !storyToLoad.option3command.Equals("disabled") && CheckIfCanAddOption(storyToLoad.option3precommand)) {
			gameManager.uiQuestDialogueOption3Text.text = storyToLoad.option3story;
			gameManager.uiQuestDialogueOption3.SetActive(true);
			if (storyToLoad.option3command.Contains("exit")) {
				couldCloseNow = true;
			}
		}

		if (storyToLoad.option4story.Length > 0 && !storyToLoad.option4command.Equals("disabled") && CheckIfCanAddOption(storyToLoad.option4precommand)) {
			gameManager.uiQuestDialogueOption4Text.text = storyToLoad.option4story;
			gameManager.uiQuestDialogueOption4.SetActive(true);
			if (storyToLoad.option4command.Contains("exit")) {
				couldCloseNow = true;
			}
		}

		if (storyToLoad.option5story.Length > 0 && !storyToLoad.option5command.Equals("disabled") && CheckIfCanAddOption(storyToLoad.option5precommand)) {
			gameManager.uiQuestDialogueOption5Text.text = storyToLoad.option5story;
			gameManager.uiQuestDialogueOption5.SetActive(true);
			if (storyToLoad.option5command.Contains("exit")) {
				couldCloseNow = true;
			}
		}

		if (storyToLoad.option6story.Length > 0 && !storyToLoad.option6command.Equals("disabled") && CheckIfCanAddOption(storyToLoad.option6precommand)) {
			gameManager.uiQuestDialogueOption6Text.text = storyToLoad.option6story;
			gameManager.uiQuestDialogueOption6.SetActive(true);
			if (storyToLoad.option6command.Contains("exit")) {
				couldCloseNow = true;
			}
		}

		//Нет вариантов ответов
		if (storyToLoad.option1story.Length == 0 && 
			storyToLoad.option2story.Length == 0 &&
			storyToLoad.option3story.Length == 0 && 
			storyToLoad.option4story.Length == 0 &&
			storyToLoad.option5story.Length == 0 && 
			storyToLoad.option6story.Length == 0) {
			// This test looks only at option texts. A story whose options all fail their
			// preconditions stays open with no choices, while a story with no option text closes
			// at once.
			CloseDialogue();
		} else {
			// Markers are refreshed only when the dialogue stays open.
			if (speechMarker != null) {
				speechMarker.UpdateMarkers();
			}
		}



	}

	/// <summary>
	/// Evaluates a precommand list such as ifquestdone:12,ifquest:3. An empty list always passes.
	/// Entries are read in order, and the first one with a known keyword and a numeric id decides
	/// the result alone, so that example returns IsQuestDone(12) and never checks quest 3. Unknown
	/// keywords and unparsable ids are skipped, and if no entry decides, the option is hidden.
	/// </summary>
	private bool CheckIfCanAddOption(string optionPreCommand) {
		if (optionPreCommand.Length == 0) {
			return true;
		}
		string[] commands = optionPreCommand.Split (',');
		for (int i = 0; i < commands.Length; i++) {
			string[] parameters = commands[i].Split(':');
			if (parameters[0].Equals("ifquestactive") && parameters.Length == 2) {
				int questId = -1;
				if (int.TryParse(parameters[1], out questId)) {
					return questDataBase.IsQuestActive(questId);
				}
			}

			if (parameters[0].Equals("ifquest") && parameters.Length == 2) {
				int questId = -1;
				if (int.TryParse(parameters[1], out questId)) {
					return questDataBase.IsQuestActiveOrComplete(questId);
				}
			}

			if (parameters[0].Equals("ifquestdone") && parameters.Length == 2) {
				int questId = -1;
				if (int.TryParse(parameters[1], out questId)) {
					return questDataBase.IsQuestDone(questId);
				}
			}

			// ifquestnot passes only while the quest is neither active nor complete.
			if (parameters[0].Equals("ifquestnot") && parameters.Length == 2) {
				int questId = -1;
				if (int.TryParse(parameters[1], out questId)) {
					return !questDataBase.IsQuestActiveOrComplete(questId);
				}
			}

			// checktimeforquest uses CheckIfCompletedQuestTimePassedDay for the given quest.
			if (parameters[0].Equals("checktimeforquest") && parameters.Length == 2) {
				int questId = 0;
				if (int.TryParse(parameters[1], out questId)) {
					return questDataBase.CheckIfCompletedQuestTimePassedDay (questId);
				}
			}
		}
		return false;
	}


	/// <summary>
	/// Types text into field one character per step, from an empty string at the first step to the
	/// full text at the last, and starts the speech sound at each step. The answers container is
	/// hidden while typing runs.
	/// </summary>
	private IEnumerator LoadTextBySymbols(Text field, string text) {
		gameManager.uiQuestDialogueAnswersContainer.SetActive (false);
		int symbols = text.Length;
		bool openTag = false;
		int openTagCount = 0;
		int each3 = 3;
		while (symbols >= 0) {
			// symbols counts the characters still hidden, so a 5-character text shows lengths 0 to
			// 5 over six steps.
			field.text = text.Substring (0, text.Length - symbols);
			symbols--;

			FMODEventInstance_speech_sound.start();

			//проверяем текст
			if (!openTag && field.text.Length > 0) {
				if (field.text[field.text.Length-1].Equals('<')) {
					openTag = true;
					openTagCount = 0;
				}
			}

			if (openTag && field.text.Length > 0) {
				if (field.text[field.text.Length-1].Equals('>')) {
					if (openTagCount >= 1) {
						openTag = false;
					} else {
						openTagCount++;
					}
				}
			}


			//Для диалогов где один символ
			each3--;
			// each3 starts at 3, so the first 0.005 second pause comes after the fourth step and
			// then one comes after every third step. No pause happens inside a tag span.
			if (!openTag && each3 < 0) {
				each3 = 2;
				yield return new WaitForSeconds (0.005f);

			}
		}

		//задержка на появление вариантов ответа

		yield return new WaitForSeconds (0.7f);
		// Fires 0.7 seconds after the last character. If LoadDialogue stops this coroutine first,
		// the trigger is skipped for the replaced story.
		gameManager.uiQuestDialogueAnimator.SetTrigger("ShowAnswers");
	}



	//обработка нажатий в UI
	public void OptionClick(int opt) {
		// Runs the commands of option opt. Nothing happens before any story is loaded, and an opt
		// outside 1 to 6 leaves an empty command that matches no keyword.
		if (currentStory == null) {
			return;
		}
		
		string command = string.Empty;
		switch (opt) {
			case 1: {
				command = currentStory.option1command;
				break;
			}
			
			case 2: {
				command = currentStory.option2command;
				break;
			}
			
			case 3: {
				command = currentStory.option3command;
				break;
			}
			
			case 4: {
				command = currentStory.option4command;
				break;
			}
			
			case 5: {
				command = currentStory.option5command;
				break;
			}
			
			case 6: {
				command = currentStory.option6command;
				break;
			}
			
			default: {
				break;
			}
		}

		// Each comma-separated command is split on colons into a keyword and arguments, and
		// commands run left to right. In move:4,additem:7, story 4 is loaded before the item is
		// given, and a later move or check command overrides an earlier story choice.
		string[] commands = command.Split (',');
		for (int i = 0; i < commands.Length; i++) {
			string[] parameters = commands[i].Split(':');
			if (parameters.Length > 0) {

				//Переход к следующей истории
				if (parameters[0].Equals("move")) {
					// A non-numeric target is caught, leaving the story and the stored index as
					// they were.
					if (parameters.Length > 1) {
						try {
							int toStory = int.Parse(parameters[1]);
							curentStoryIndex = toStory;
							LoadDialogue(curentStoryIndex);
							// The reached story id is also written to
							// worldObject.parameters.intVarible01.
							worldObject.parameters.intVarible01 = curentStoryIndex;
						} catch (System.Exception) {
						}
						
					}
					continue;
				}
				
				//выход из диалога
				if (parameters[0].Equals("exit")) {
					// The one second lock makes ShowDialogue ignore calls that come right after
					// the close.
					StartCoroutine (LockDialogue (1f));
					CloseDialogue();
					continue;
				}

				//загрузка следующего диалога
				if (parameters [0].Equals ("nextstory")) {
					if (parameters.Length > 1) {
						// nextstory:json replaces the conversation, and LoadQuestDialogueWorld
						// then re-applies the stored string and refreshes markers. The shown story
						// is not reloaded, so the new JSON is first used on the next ShowDialogue.
						currentQuestJson = parameters [1];
						dialogue1.LoadFromJson (parameters [1]);
						worldObject.parameters.stringVarible01 = currentQuestJson;
						LoadQuestDialogueWorld ();
					}
					continue;
				}

				//если может - взять квест
				if (parameters[0].Equals("addquest")) {
					if (parameters.Length > 1) {
						// addquest:id[:json] sends the id as a string through SendMessage to the
						// quest database's GameObject. It then optionally switches the
						// conversation JSON the same way nextstory does.
						recieverObject.SendMessage ("AddQuest", parameters [1]);

						if (parameters.Length > 2) {
							currentQuestJson = parameters [2];
							dialogue1.LoadFromJson (parameters [2]);
							worldObject.parameters.stringVarible01 = currentQuestJson;
							LoadQuestDialogueWorld ();
						}
					}
					continue;
				}

				//выполнить квест, если собрано
				if (parameters[0].Equals("questcomplete")) {
					if (parameters.Length > 1) {
						// questcomplete:id calls QuestComplete with the numeric id; a non-numeric
						// id does nothing.
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							questDataBase.QuestComplete(parameter);
						}
					}
					continue;
				}

				//проверка и переход в историю
				if (parameters[0].Equals("checkquest")) {
					// checkquest:quest:yes:no loads story yes when the quest is done or complete,
					// and story no otherwise, updating curentStoryIndex. For example,
					// checkquest:8:3:4 goes to story 3 once quest 8 is done. checkquestcomplete
					// and checkquestdone below each test only one of those two states.
					if (parameters.Length > 1) {
						int questId = 0;
						int completedOrDone = 0;
						int notCompletedOrDone = 0;
						if (int.TryParse(parameters[1], out questId) && int.TryParse(parameters[2], out completedOrDone) && int.TryParse(parameters[3], out notCompletedOrDone)) {
							if (questDataBase.IsQuestDone(questId) || questDataBase.IsQuestComplete(questId)) {
								curentStoryIndex = completedOrDone;
								LoadDialogue(completedOrDone);
							} else {
								curentStoryIndex = notCompletedOrDone;
								LoadDialogue(notCompletedOrDone);
							}
						}
					}
				} else if (parameters[0].Equals("checkquestcomplete")) {
					if (parameters.Length > 1) {
						int questId = 0;
						int completedOrDone = 0;
						int notCompletedOrDone = 0;
						if (int.TryParse(parameters[1], out questId) && int.TryParse(parameters[2], out completedOrDone) && int.TryParse(parameters[3], out notCompletedOrDone)) {
							if (questDataBase.IsQuestComplete(questId)) {
								curentStoryIndex = completedOrDone;
								LoadDialogue(completedOrDone);
							} else {
								curentStoryIndex = notCompletedOrDone;
								LoadDialogue(notCompletedOrDone);
							}
						}
					}
				} else if (parameters[0].Equals("checkquestdone")) {
					if (parameters.Length > 1) {
						int questId = 0;
						int completedOrDone = 0;
						int notCompletedOrDone = 0;
						if (int.TryParse(parameters[1], out questId) && int.TryParse(parameters[2], out completedOrDone) && int.TryParse(parameters[3], out notCompletedOrDone)) {
							if (questDataBase.IsQuestDone(questId)) {
								curentStoryIndex = completedOrDone;
								LoadDialogue(completedOrDone);
							} else {
								curentStoryIndex = notCompletedOrDone;
								LoadDialogue(notCompletedOrDone);
							}
						}
					}
				}
				else if (parameters [0].Equals ("questundone")) {
					// questundone:id and questdone:id pass the numeric id to QuestUndone and
					// QuestDone.
					if (parameters.Length > 1) {
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							questDataBase.QuestUndone(parameter);
						}
					}
				}

				//выполнение квеста вне зависимости от сбора предметов
				else if (parameters [0].Equals ("questdone")) {
					if (parameters.Length > 1) {
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							questDataBase.QuestDone(parameter);
						}
					}
				}

				//выдать предмет
				if (parameters[0].Equals("additem")) {
					// additem:id[:count] gives a copy of catalogue item id. count defaults to 1,
					// and a non-numeric count becomes 0 because int.TryParse writes 0 on failure.
					if (parameters.Length > 1) {
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							BIItem item = new BIItem(gameManager.objectsCollection.GetItemById(parameter));
							int count = 1;
							if (parameters.Length > 2) {
								int.TryParse(parameters[2], out count);
							}

							// Count and full durability are set on a copy, so the catalogue
							// entry stays as it is.
							item.count = count;
							item.durabilityCurrent = item.durability;
							gameManager.playerInventory.Additem(item);

							// If item.count is still above zero after Additem, that many are
							// dropped as a pickup 1.5 units above the player.
							if (item.count > 0) {
								if (item.worldRepresentationPrefab != null) {
									GameObject newItem = Instantiate(item.worldRepresentationPrefab);
									newItem.transform.position = gameManager.playerObjectTransform.position + Vector3.up * 1.5f;
									CPickableItem pI = newItem.GetComponent<CPickableItem>();
									if (pI != null) {
										pI.item.CopyValuesFrom(item);
										pI.itemId = item.id;
										pI.itemCount = item.count;
									} else {
										Debug.LogError("And we spawned not pickable item");
									}
								} else {
									Debug.LogError("And no prefab to spawn item");
								}
							}

							// The count is set back to the full amount given, so the reward popup
							// shows everything granted, including any dropped part.
							item.count = count;
							List<BIItem> rewards = new List<BIItem>();
							rewards.Add(item);
							gameManager.playerInventory.AddRewardAndShow(rewards);
						}
					}
					continue;
				}

				//выдать опыт
				if (parameters [0].Equals ("addexperience")) {
					// addexperience:n passes n to AddExperienceReward with true as the second
					// argument.
					if (parameters.Length > 1) {
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							CGameManager.manager.playerInventory.AddExperienceReward (parameter, true);
						}
					}
					continue;
				}

				//выдать награду за просмотр видео
				if (parameters [0].Equals ("showRewardedAD")) {
					// showRewardedAD needs two numeric arguments and an existing CMainMenu
					// instance; otherwise it is skipped without notice.
					if (parameters.Length > 2) {
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							int parameter2 = 1;
							if (int.TryParse(parameters[2], out parameter2) && CMainMenu.Instance != null) {
								CMainMenu.Instance.ShowRewardedAD(parameter, parameter2);
							}
						}
					}
					continue;
				}

				//выдать горючее в час
				if (parameters [0].Equals ("addFuelPerHour")) {
					if (parameters.Length > 1) {
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							// Raises the base fuel rate, shows the boost indicator as + n and
							// recalculates fuel.
							CGameManager.manager.playerStats.fuelPerHourBase += parameter;
							CGameManager.manager.uiGatheringBoosted.SetActive(true);
							CGameManager.manager.uiGatheringBoostedText.text = "+ " + parameter;
							CGameManager.manager.playerStats.RecalcFuel();
						}
					}
					continue;
				}

				//выдать горючее
				if (parameters [0].Equals ("addFuel")) {
					if (parameters.Length > 1) {
						int parameter = 0;
						if (int.TryParse(parameters[1], out parameter)) {
							// Adds fuel capped at fuelMax; with fuelCurrent 80, fuelMax 100 and
							// addFuel:50, the result is 100.
							CGameManager.manager.playerStats.fuelCurrent += parameter;

							if (CGameManager.manager.playerStats.fuelCurrent > CGameManager.manager.playerStats.fuelMax) {
								CGameManager.manager.playerStats.fuelCurrent = CGameManager.manager.playerStats.fuelMax;
							}

							CGameManager.manager.playerStats.RecalcFuel();
						}
					}
					continue;
				}

				//Заблокировать переходы
				if (parameters[0].Equals("lockMove")) {
					// lockMove:n disables every option in the loaded quest whose command moves to
					// story n, so LoadDialogue keeps those options hidden.
					int parameter = 0;
					if (int.TryParse(parameters[1], out parameter)) {
						LockOptionsWithMoveTo(parameter);
					}
					continue;
				}

				//Изменить требуемый для квеста ресурс
				if (parameters[0].Equals("changeresource")) {
					// changeresource:quest:item:item2:count passes all four numbers to
					// UpdateQuestItemToGet, and only when each one parses.
					int questId = 0;
					int itemId = 0;
					int itemId2 = 0;
					int newCount = 0;

					if (int.TryParse(parameters[1], out questId) && int.TryParse(parameters[2], out itemId) && int.TryParse(parameters[3], out itemId2) && int.TryParse(parameters[4], out newCount)) {
						CGameManager.manager.questDataBase.UpdateQuestItemToGet(questId, itemId, itemId2, newCount);
					}
					continue;
				}

				//Спрятать объект
				if (parameters [0].Equals ("hideObject")) {
					// hideObject:id affects every questObjects entry with that objectID. Its world
					// object gets destroyNeeded set and boolVarible01 cleared, and is then
					// deactivated.
					int parameter = -1;
					if (int.TryParse (parameters [1], out parameter)) {
						foreach (CQuestDialogueInteractiveObject obj in questObjects) {
							if (obj.objectID == parameter) {
								if (obj.worldObject != null) {
									CWorldObjectBase wb = obj.worldObject.GetComponent<CWorldObjectBase>();
									if (wb != null) {
										wb.parameters.destroyNeeded = true;
										wb.parameters.boolVarible01 = false;
									}
									obj.worldObject.SetActive (false);
								}
							}
						}
					}
					continue;
				}

				//Показать объект
				if (parameters [0].Equals ("showObject")) {
					// showObject:id reactivates matching objects and sets boolVarible01 true;
					// destroyNeeded is not cleared here.
					int parameter = 0;
					if (int.TryParse (parameters [1], out parameter)) {
						foreach (CQuestDialogueInteractiveObject obj in questObjects) {
							if (obj.objectID == parameter) {
								if (obj.worldObject != null) {
									obj.worldObject.SetActive (true);
									CWorldObjectBase wb = obj.worldObject.GetComponent<CWorldObjectBase>();
									if (wb != null) {
										wb.parameters.boolVarible01 = true;
									}
								}
							}
						}
					}
					continue;
				}

				//Обмен
				if (parameters [0].Equals ("exchange")) {
					// For example, exchange:10:3:20:1:5:6 takes 3 of item 10, gives 1 of item 20
					// and loads story 5. It loads story 6 when the trade cannot happen.
					if (parameters.Length >= 7) {
						//Требуемый предмет, его количество, выдаваемый предмет, его количество, если я согласен, если не согласен
						int neededItemId = 0;
						int rewardItemId = 0;
						int neededItemCount = 0;
						int rewardItemCount = 0;


						bool result = false;

						if (int.TryParse (parameters [1], out neededItemId) && int.TryParse (parameters [2], out neededItemCount) && int.TryParse (parameters [3], out rewardItemId) && int.TryParse (parameters [4], out rewardItemCount)) {
							BIItem neededItem = new BIItem();
							neededItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(neededItemId));
							neededItem.count = neededItemCount;

							BIItem rewardItem = new BIItem();
							rewardItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(rewardItemId));
							rewardItem.count = rewardItemCount;
							rewardItem.durabilityCurrent = rewardItem.durability;

							// Both catalogue ids must be positive. The backpack is checked first
							// and then the quickbar, but the reward always goes into the backpack.
							if (neededItem.id > 0 && rewardItem.id > 0) { 
								//Проверем, что у нас есть требуемый предмет
								if (CGameManager.manager.playerInventory.inventoryBackpack.CheckIfHasItem (neededItem)) {
									//Если есть, то забираем и выдаем вторую награду
									CGameManager.manager.playerInventory.inventoryBackpack.TakeItem (neededItem, 0);
									CGameManager.manager.playerInventory.inventoryBackpack.PutItem (rewardItem, false);
									result = true;
								} else if (CGameManager.manager.playerInventory.inventoryQuickbar.CheckIfHasItem (neededItem)) {
									CGameManager.manager.playerInventory.inventoryQuickbar.TakeItem (neededItem, 0);
									CGameManager.manager.playerInventory.inventoryBackpack.PutItem (rewardItem, false);
									result = true;
								}
							}
						}

						// Unparsable numbers, unknown items or missing goods all lead to the lose
						// story. In both outcomes, the reached story id is stored on the world
						// object when one is set.
						if (result) {
							int toStoryWin = int.Parse (parameters [5]);
							curentStoryIndex = toStoryWin;
							LoadDialogue (toStoryWin);
							if (worldObject != null) {
								worldObject.parameters.intVarible01 = curentStoryIndex;
							}

						} else {
							int toStoryLosse = int.Parse (parameters [6]);
							curentStoryIndex = toStoryLosse;
							LoadDialogue (toStoryLosse);
							if (worldObject != null) {
								worldObject.parameters.intVarible01 = curentStoryIndex;
							}
						}
					}
					continue;
				}
			}
		}
	}








	//отключение истории при переходе на другую
	public void LockOptionsWithMoveTo(int lockId) {
		// Rewrites matching option commands in place to disabled, which LoadDialogue treats as
		// hidden. A story id with no match changes nothing, and nothing happens before a quest is
		// loaded.
		if (dialogue1.quest != null) {
			foreach(JSONQuestDataItem story in dialogue1.quest.stories) {
				if (HasMoveTo(story.option1command, lockId)) {
					story.option1command = "disabled";
				}
				if (HasMoveTo(story.option2command, lockId)) {
					story.option2command = "disabled";
				}
				if (HasMoveTo(story.option3command, lockId)) {
					story.option3command = "disabled";
				}
				if (HasMoveTo(story.option4command, lockId)) {
					story.option4command = "disabled";
				}
				if (HasMoveTo(story.option5command, lockId)) {
					story.option5command = "disabled";
				}
				if (HasMoveTo(story.option6command, lockId)) {
					story.option6command = "disabled";
				}
			}
		}
	}

	//есть ли в команде переход к указанной истории
	private bool HasMoveTo(string optionCommand, int lockId) {
		// Matches when any comma-separated part is move with a target equal to lockId as text, so
		// move:05 does not match 5.
		string[] commands = optionCommand.Split(',');
		foreach (string command in commands) {
			string[] parameters = command.Split(':');
			if (parameters[0] == "move" && parameters[1] == lockId.ToString()) {
				return true;
			}
		}
		return false;
	}






	public void AnalyzeOption(int option) {

	}














	public void DropCurrentDialogueToStart() {
		CloseDialogue();
	}




	/// <summary>
	/// Picks the speech marker from the questType of every story, and later stories can overwrite
	/// earlier results. unique_attention, a due daily_attention, a completable unique_question or
	/// daily_question, and trade set their marker; daily_timer and grayed are used only while
	/// nothing else has been chosen. A unique_question does not replace daily_question, and with no
	/// match the result is speech.
	/// </summary>
	public CQuestSpeechMarkerType GetCurrentDialogueQuestMarkerType() {
		CQuestSpeechMarkerType markerType = CQuestSpeechMarkerType.none;
		if (dialogue1 != null) {
			if (dialogue1.quest != null) {
				foreach (JSONQuestDataItem story in dialogue1.quest.stories) {
					if (story.questType.Contains("unique_attention")) {
						markerType = CQuestSpeechMarkerType.unique_attention;
					} else if (story.questType.Contains("daily_attention")) {
						// daily_attention:id shows attention once
						// CheckIfCompletedQuestTimePassedDay holds for the quest, and a timer
						// otherwise. Without an id it shows attention; a non-numeric id leaves the
						// marker unchanged.
						string[] questTypeParams = story.questType.Split(':');
						if (questTypeParams.Length >= 2) {
							int questId;
							if (int.TryParse(questTypeParams[1], out questId)) {
								if (CGameManager.manager.questDataBase.CheckIfCompletedQuestTimePassedDay(questId)) {
									markerType = CQuestSpeechMarkerType.daily_attention;
								} else {
									if (markerType == CQuestSpeechMarkerType.none) {
										markerType = CQuestSpeechMarkerType.daily_timer;
									}
								}
							}
						} else {
							markerType = CQuestSpeechMarkerType.daily_attention;
						}
						
					} else if (story.questType.Contains("unique_question")) {
						if (markerType != CQuestSpeechMarkerType.daily_question) {
							string[] questTypeParams = story.questType.Split(':');
							int questId;
							// For example, unique_question:4 yields unique_question when quest 4
							// could be completed, and grayed otherwise unless an earlier story
							// already set a marker.
							if (questTypeParams.Length >= 2 && int.TryParse(questTypeParams[1], out questId)) {
								if (CGameManager.manager.questDataBase.IsQuestCouldBeComplete(questId)) {
									markerType = CQuestSpeechMarkerType.unique_question;
								} else {
									if (markerType == CQuestSpeechMarkerType.none) {
										markerType = CQuestSpeechMarkerType.grayed;
									}
								}
							}
						}
					} else if (story.questType.Contains("daily_question")) {
						string[] questTypeParams = story.questType.Split(':');
						int questId;
						if (questTypeParams.Length >= 2 && int.TryParse(questTypeParams[1], out questId)) {
							// daily_question needs the quest to be completable and
							// CheckIfCompletedQuestTimePassedDay to hold.
							if (CGameManager.manager.questDataBase.IsQuestCouldBeComplete(questId) && CGameManager.manager.questDataBase.CheckIfCompletedQuestTimePassedDay(questId)) {
								markerType = CQuestSpeechMarkerType.daily_question;
							} else {
								if (markerType == CQuestSpeechMarkerType.none) {
									markerType = CQuestSpeechMarkerType.grayed;
								}
							}
						}
					} else if (story.questType.Equals("trade")) {
						markerType = CQuestSpeechMarkerType.trade;
					}
				}
			}
		}

		if (markerType == CQuestSpeechMarkerType.none) {
			markerType = CQuestSpeechMarkerType.speech;
		}
		return markerType;
	}



	//когда нужно, чтобы NPC, отойдя, перестал рассказывать истории
	private IEnumerator LockDialogue(float time) {
		// The exit command runs this with a one second time.
		dialogueLocked = true;
		yield return new WaitForSeconds(time);
		dialogueLocked = false;
	}
}


/// <summary>
/// One entry of questObjects. hideObject and showObject match entries by objectID, and several
/// entries may share an id.
/// </summary>
[System.Serializable]
public class CQuestDialogueInteractiveObject {
	public int objectID;
	public string description;
	public GameObject worldObject;
}
