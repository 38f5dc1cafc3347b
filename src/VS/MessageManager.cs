/*
 * Shows one text message over a faded background through the Message, TimedMessage and
 * ClearMessages delegates, which Init wires to the handlers while also setting the static
 * Instance.
 */
using UnityEngine;
using System.Collections;
using System;

public class MessageManager : MonoBehaviour
{
	public Action<string> Message;
	public Action<string, float> TimedMessage;
	public Action ClearMessages;

	private static MessageManager m_instance;
	
	public static MessageManager Instance
	{
		get { return m_instance; }
	}
		
	public UILabel m_messageText;
	public GameObject fadedBG;
	public bool MessageVisible { get; private set; }

	public void Init()
	{
		m_instance = this;

		Message += HandleMessage;
		TimedMessage += HandleTimedMessage;
		ClearMessages += HandleClearMessages;

		CouchGameScreen.ResizeUI(transform);
	}

	void HandleTimedMessage(string message, float duration)
	{
		HandleMessage(message);
		// The scheduled clear removes whatever message is showing when it fires, including one
		// shown later within the duration.
		StartCoroutine(DelayedMessageClear(duration));
	}

	IEnumerator DelayedMessageClear(float duration)
	{
		yield return new WaitForSeconds(duration);
		ClearMessages();
		yield return null;
	}

	void HandleMessage(string message)
	{
		gameObject.SetActive(true);
		MessageVisible = true;
		fadedBG.SetActive(true);
		m_messageText.text = message;
	}
	
	void HandleClearMessages()
	{
		m_messageText.text = string.Empty;		
		MessageVisible = false;
		fadedBG.SetActive(false);
		gameObject.SetActive(false);
	}
}
