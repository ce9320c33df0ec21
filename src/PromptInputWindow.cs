using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single shared text input prompt; each Prompt replaces any pending callback.
/// </summary>
public class PromptInputWindow : GameWindow<PromptInputWindow>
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
        // The callback is cleared and the window closed before it runs, so it fires once for each
        // prompt and a prompt it opens stays open with its own callback.
        var accept = this.currentAcceptDelegate;
        this.currentAcceptDelegate = null;
        base.Close();
        if (accept != null)
        {
            accept(this.message);
        }
    }

    public static void Prompt(String message, PromptInputWindow.AcceptInputDelegate accept = null, String caption = null)
    {
        // A null caption keeps the caption from the previous prompt.
        if (caption != null)
        {
            Singleton<PromptInputWindow>.instance.caption = caption;
        }
        Singleton<PromptInputWindow>.instance.currentAcceptDelegate = accept;
        Singleton<PromptInputWindow>.instance.message = message;
        Singleton<PromptInputWindow>.instance.Open();
    }

    public TextMeshProUGUI captionText;

    public InputField messageText;

    private PromptInputWindow.AcceptInputDelegate currentAcceptDelegate;

    public delegate void AcceptInputDelegate(String text);
}
