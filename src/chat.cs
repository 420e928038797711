/*
 * Runs table chat: speech bubbles for incoming messages, a capped message log, and outgoing text.
 * ShowBubble shows a shortened message in a bubble, logs the full one, plays a sound and schedules
 * the bubble to close. sendChatMessage trims and Base64-encodes the input before handing it to
 * sendMessageCallback. bubbleClosers holds one pending close per bubble.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class chat : GameMonoBehaviour {
	 
	// chat

    public GameObject ChatLog;
    public Text ChatLogText;
    public GameObject ChatVScroller;
    public GameObject ChatTop;
    public Text ChatTopText;
    public GameObject ChatRight;
    public Text ChatRightText;
    public GameObject ChatLeft;
    public Text ChatLeftText;
    public Button ChatBtn;
    public Button ChatLogClose;
    public Button ChatSend;
    public InputField ChatInput;

    public UnityAction<string> sendMessageCallback;

    private List<string> messagesList = new List<string>();
    /// <summary>
    /// Maps each bubble to its running close coroutine, so a newer message can cancel the older
    /// timer.
    /// </summary>
    private Dictionary<GameObject, Coroutine> bubbleClosers = new Dictionary<GameObject, Coroutine>();

	void Start () {
	}

    protected override void Awake() {
        base.Awake();

        ChatLog.gameObject.SetActive(false);

        ChatBtn.onClick.AddListener(()=> {
            ChatLog.gameObject.SetActive(!ChatLog.gameObject.activeSelf);
        });

        ChatLogClose.onClick.AddListener(()=> {
            ChatLog.gameObject.SetActive(false);
        });

        ChatSend.onClick.AddListener(()=> {
            sendChatMessage();
        });


        ChatVScroller.GetComponent<Scrollbar>().value = 0f;
    }

    public void showChatButton(bool show) {
		ChatBtn.enabled = show;
        ChatBtn.gameObject.SetActive(show);
        // Hiding the button also hides the log and all three bubbles.
        if (!show) {
            ChatLog.SetActive(false);
            ChatTop.SetActive(false);
            ChatLeft.SetActive(false);
            ChatRight.SetActive(false);
        }
    }

    public void ShowBubble(GameObject chatBubble, Text chatText, string message, string username) {

    	//Close it first if it already exist
		if (chatBubble.activeInHierarchy) {
			// Turning an active bubble off and on again makes its components get a fresh enable
			// for the new message.
			chatBubble.SetActive(false);
        }

        chatBubble.SetActive(true);

		string myReceivedMessage = message;

		// Only the bubble is shortened; the log keeps the full text. For example, a 65-character
		// message shows its first 60 characters plus "...", 63 characters in all.
		if (message.Length > 60) {
			myReceivedMessage = message.Substring(0, 60) + "...";
		}

		chatText.text = myReceivedMessage;

		logMessage(username, message);

        _gameSndMgr.PlayFx(GameSoundManager.FX_CHAT_ARRIVED, 0f);

		// Each bubble hides 3 s after its latest message; the wait for an earlier one stops.
		if (bubbleClosers.ContainsKey(chatBubble)) StopCoroutine(bubbleClosers[chatBubble]);
		bubbleClosers[chatBubble] = StartCoroutine(CloseBubble(chatBubble));
    }

	private IEnumerator CloseBubble (GameObject chatBubble) {
		yield return new WaitForSeconds(3f);
		chatBubble.SetActive(false);
	}

	private void logMessage(string username, string message) {

		messagesList.Add("<b><i><color=orange>" + username + "</color></i></b>: " + message);

		// The log keeps the newest 30 entries by dropping the oldest one when the 31st arrives.
		if (messagesList.Count > 30) {
			messagesList.RemoveAt(0);
		}

		StringBuilder sb = new StringBuilder();

		// Log all messages
		for (int i = 0; i < messagesList.Count; i++) {
			// The whole text is rebuilt from the list on every message, with each entry set
			// between line breaks.
			sb.Append("\n").Append(messagesList[i]).Append("\n");
		}

		ChatLogText.text = sb.ToString();

		ChatVScroller.GetComponent<Scrollbar>().value = 0f;
	}

    private void sendChatMessage()
    {

        string message = ChatInput.text;

        if (string.IsNullOrEmpty(message)) {
            return;
        }

        if (message.Length > 200)
        {
            // Input is cut to 200 UTF-16 characters before encoding.
            message = message.Substring(0, 200);
        }

        //Encode Message
        byte[] encodedMessage = System.Text.Encoding.UTF8.GetBytes(message);
        // Base64 grows the text by about a third. For example, 200 ASCII characters become 200
        // bytes and 268 Base64 characters.
        message = Convert.ToBase64String(encodedMessage);

        ChatInput.text = string.Empty;

        if (sendMessageCallback != null) {
            // The log closes only when a send callback exists; otherwise the input is cleared and
            // nothing is sent.
            sendMessageCallback(message);
            ChatLog.gameObject.SetActive(false);
        }
    }

    public void reset()
    {
        // Bubbles and their pending close coroutines are not affected by a reset.
        ChatLogText.text = string.Empty;
        ChatInput.text = string.Empty;
        messagesList.Clear();
    }
}
