/*
 * Sends one feedback report per session to a Trello list. Start hides the feedback UI and removes
 * itself if GameMaster shows a report was already sent. Otherwise it builds a Trello client, then
 * loads boards and lists and selects the configured ones. CreateCard needs the client that Start
 * builds. It checks the connection, spends the one-report budget, and creates a card named with
 * GameMaster's email address. ReportBug then uploads the card, records that a report was sent, and
 * shows the feedback object while heatmap and metrics text are attached.
 */
using UnityEngine;
using System.Collections;
using TrelloAPI;

namespace TrelloAPI
{
    /// <summary>
    /// 
    /// Create email -> built and connects email object + the logic
    /// Knows when to send report
    /// Starts co routine to respond to button press from public.
    /// </summary>
    public class TrelloEmailReporter: MonoBehaviour
    {
        [Header("Personal Trello Information")]
        [TestButton("Test send email", "CreateCard", isActiveInEditor = false)]
        public string yourKey = "Your Key";
        public string yourToken = "Your Token";
        public string currentBoard = "Your Trello Board";
        public string currentList = "Your Trello List";

        [Header("If Errors appear update your information and use this button")]
        [TestButton("Check Connection", "Start", isActiveInEditor = false)]
        [Tooltip("Places new uploaded cards on top of the list")]
        public bool newCardsOnTop = true ;
       

        [Header("UI Objects")]
        public GameObject feedbackReportObj;



        private string log = string.Empty;
        /// <summary>
        /// CreateCard decrements this before checking it: with 1, the first call goes on (1→0) and
        /// every later call returns at -1 or below.
        /// </summary>
        private int maxReports = 1;
        private Trello trello;


        public void CreateCard()
        {
            // This is also false while trello is still null, so a call before Start has built the
            // client removes this component.
            if (!HasInternetConnection())
            {
                Debug.Log("No internet connection while trying to create card. destroying script.");
                Destroy(this);
                return;
            }

            maxReports--;
            if (maxReports < 0)
            {
                return;
            }
            

            TrelloCard card =  trello.newCard();
            // A null card ends the call after maxReports was already decremented, so no later
            // attempt is made.
            if (card == null)
            {
                //can't send report
                return;
            }

            card.name = GameMaster.Instance.emailAdress;
            card.desc = string.Empty;
            if (newCardsOnTop)
            {
                card.pos = "top";
            }

            
            StartCoroutine(ReportBug(card));
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so the yields below spread the board and
        /// list lookups over several frames.
        /// </summary>
        IEnumerator Start()
        {
            feedbackReportObj.SetActive(false);

            if (GameMaster.Instance.hasSentEmail)
            {
                Destroy(this);
            }

            // A client that is already connected, as when the Check Connection button runs Start
            // again, skips setup.
            if (trello != null && trello.IsConnected())
            {
                Debug.Log("Connection with Trello server is working");
                yield break;
            }


            trello = new Trello(yourKey, yourToken);
            // Initialization runs as its own coroutine and is not awaited, so the connection check
            // follows at once.
            StartCoroutine(trello.InitializeCoroutine());
            if (!HasInternetConnection())
            {
                Debug.Log("No internet connection. destroying feedback reporter");
                Destroy(this);
                yield break;
            }
            

            // Boards must be loaded before one can be chosen by name, and lists only after the
            // board is set.
            yield return trello.populateBoards();
            trello.setCurrentBoard(currentBoard);
            yield return trello.populateLists();
            trello.setCurrentList(currentList);

        }

        public bool HasInternetConnection()
        {
            Debug.Log("Trello is " + trello);
            if (trello != null && trello.HasWWWConnection())
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        IEnumerator ReportBug(TrelloCard card)
        {
            // CustomCoroutine wraps the upload so its result, the new card's ID, can be read once
            // it finishes.
            CustomCoroutine cC = new CustomCoroutine(this, trello.uploadCard(card));
            yield return cC.coroutine;

            string cardID = (string)cC.result;
            // Set right after upload, so a later Start destroys the reporter instead of allowing
            // another report.
            GameMaster.Instance.hasSentEmail = true;

            yield return new WaitForEndOfFrame();

            feedbackReportObj.SetActive(true);

            // Attachments need the card ID, so they must come after the upload.
            yield return trello.SetUpAttachmentInCard(cardID, "Heatmap.txt", GameMaster.Instance.heatmapData);
            yield return trello.SetUpAttachmentInCard(cardID, "Metrics.txt", GameMaster.Instance.metricsData);
            
            // The feedback object stays visible for two seconds after both attachments finish.
            yield return new WaitForSeconds(2f);
            feedbackReportObj.SetActive(false);
        }

    }
}
