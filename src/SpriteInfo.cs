/*
 * Lazily loads a sprite from the icon bundles by name and texture location and caches it until
 * RefreshSprite clears the cache; DrawSprite draws it with IMGUI.
 */
using AssetBundles;
using UnityEngine;

public class SpriteInfo: RefLocationInfo {
	public string spriteName = string.Empty;
	public string textureLocation;
	
	public Sprite sprite {
		get{
            if(textureLocation == string.Empty || textureLocation == null) {
                return null;
            }
			if(_sprite != null) {
				return _sprite;
			}
			
			_sprite = AssetBundleManager.LoadFromIcons<Sprite>(spriteName, textureLocation);
			return _sprite;
		}
	}
	
	private Sprite _sprite;
	
	public void RefreshSprite(){
		_sprite = null;
	}
	
	public void DrawSprite(Rect rect) {
		if(sprite == null) {
			return;
		}
		// Converts the sprite's pixel rect to 0–1 texture coordinates so only its part of the
		// texture is drawn: x 64 on a 256-wide texture gives 0.25.
		Rect spriteRect = new Rect(sprite.textureRect.x / sprite.texture.width,
		                           sprite.textureRect.y / sprite.texture.height,
		                           sprite.textureRect.width / sprite.texture.width,
		                           sprite.textureRect.height / sprite.texture.height);
		GUI.DrawTextureWithTexCoords(rect, sprite.texture, spriteRect);
	}
}
