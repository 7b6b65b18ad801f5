using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト掲示板: one poster for each quest the player has opened.
/// </summary>
public class QuestBoardManager : MonoBehaviour
{
	[SerializeField] GameObject _questPosterPrefab;

	GameManager _gameManager;
	SaveData _saveData;
	List<GameObject> _questPosters = new List<GameObject>();

	public void Init(GameManager gameManager)
	{
		_gameManager = gameManager;
		_saveData = gameManager.GetSaveData();
	}

	/// <summary>
	/// Puts up a poster, named after the quest ID, for every open quest.
	/// </summary>
	public void CreateQuestPoster()
	{
		foreach (QUEST.Quest quest in _saveData.OpenQuests)
		{
			GameObject poster = Instantiate(_questPosterPrefab);
			poster.transform.SetParent(gameObject.transform, false);
			poster.name = quest.ID.ToString();
			_questPosters.Add(poster);
		}
	}
}
