/*
 * Fills this board's ticket buttons, in catalogue order, with the quests whose rank matches the
 * board's rank. It grants the TownHelper achievement once the number of completed quests of that
 * rank reaches the ticket count.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestMenuBoard : MonoBehaviour
{
    public List<QuestMenuQuestTicketButton> questTicketButtons;

    public QuestRank questRank;

    public void UpdateBoard()
    {
        int checkedIndex = 0;
        int noTimesQuestCompleted = 0;

        if (questTicketButtons.Count > 0)
        {
            for (int i = 0; i < Singleton<QuestManager>.Instance.questDatabaseList.Count; i++)
            {
                // Tickets are used in order, so the board needs a ticket for each quest of its
                // rank.
                if (Singleton<QuestManager>.Instance.questDatabaseList[i].questRank == questRank)
                {
                    questTicketButtons[checkedIndex].UpdateTicket(Singleton<QuestManager>.Instance.questDatabaseList[i]);
                    checkedIndex++;

                    if (Singleton<QuestManager>.Instance.HasQuestBeenCompleted(Singleton<QuestManager>.Instance.questDatabaseList[i].questID) == true)
                    {
                        noTimesQuestCompleted++;
                    }
                }
            }

            if (noTimesQuestCompleted >= questTicketButtons.Count)
            {
                Singleton<AchievementManager>.Instance.CompleteAchievement("TownHelper");
            }
        }
    }
}
