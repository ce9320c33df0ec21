/*
 * Confirmation window with one accept callback. The static Prompt fills the singleton's text,
 * stores the callback and opens the window. OnAccept closes the window and runs the stored
 * callback once.
 */
using System;
using TMPro;
using UnityEngine;

public class PromptWindow : GameWindow<PromptWindow>
{
    public String caption
    {
        get
        {
            return this.captionText.text;
        }
        set
        {
            this.captionText.text = value;
        }
    }

    public String message
    {
        get
        {
            return this.messageText.text;
        }
        set
        {
            this.messageText.text = value;
        }
    }

    public void OnAccept()
    {
        // Cleared and closed before it runs, so a prompt the callback opens stays open with its own
        // callback; closing always happens, even with no callback.
        var accept = this.currentAcceptDelegate;
        this.currentAcceptDelegate = null;
        base.Close();
        if (accept != null)
        {
            accept();
        }
    }

    public static void Prompt(String message, PromptWindow.AcceptDelegate accept = null, String caption = null)
    {
        // A null caption keeps the caption from the previous prompt.
        if (caption != null)
        {
            Singleton<PromptWindow>.instance.caption = caption;
        }
        // Storing the callback replaces any pending one, whose prompt then never fires.
        Singleton<PromptWindow>.instance.currentAcceptDelegate = accept;
        Singleton<PromptWindow>.instance.message = message;
        Singleton<PromptWindow>.instance.Open();
    }

    public TextMeshProUGUI captionText;

    public TextMeshProUGUI messageText;

    private PromptWindow.AcceptDelegate currentAcceptDelegate;

    public delegate void AcceptDelegate();
}
