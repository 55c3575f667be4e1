using UnityEngine;

public class BaseQuest : MonoBehaviour
{
    /// <summary>
    /// Tells the quest system the result, then turns the quest object off.
    /// </summary>
    public void Completed(bool state)
    {
        GTAQuestSystem.OnQuestCompleted?.Invoke(state);
        gameObject.SetActive(false);
    }
}
