using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads an image from specialURL and cuts a sprite from it. The default rect is empty, which
/// takes the whole image, and the default pivot is zero.
/// </summary>
public class SRDownloadSprite : StorageRequest {
    public string spriteURL;
    public Rect spriteRect;
    public Vector2 spritePivot;

    public Sprite sprite;

    public SRDownloadSprite(string url, Rect rect = new Rect(), Vector2 pivot = new Vector2() ) {
        spriteURL = url;
        spriteRect = rect;
        spritePivot = pivot;

        command = new CommandInfo(String.Empty);
        command.specialURL = spriteURL;
    }

    public override void Simulate() {
    }

    public override void ParseData() {
        // The rect must fit inside the downloaded texture or Sprite.Create fails; an empty rect
        // (the default) takes the whole texture.
        var texture = command.www.texture;
        sprite = Sprite.Create(texture,
                               spriteRect.width > 0 && spriteRect.height > 0 ? spriteRect : new Rect(0, 0, texture.width, texture.height),
                               spritePivot);
        Finish();
    }



}
