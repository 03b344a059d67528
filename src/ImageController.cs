/*
 * Loads language-specific sprites for UI Images and their buttons from prefabs under Resources,
 * falling back to a common folder when no language-specific one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ImageController
{
	private const float referenceWidth = 1125f;
	private const float referenceHeight = 2436f;
	//图片资源路径
	private const string path="Image/{0}/{1}";
	//单例模式
	private static ImageController instance = null;

	private ImageController()
	{
	}

	public static ImageController Instance {
		get {
			return instance != null ? instance : (instance = new ImageController ());
		}
	}

	//获得图片
	Sprite GetSpriteResource(LanguageID lID,string index)
	{
		// Looks in Image/<language>/<index> first, then Image/Common/<index>; the sprite is taken
		// from the SpriteRenderer on the loaded prefab.
		GameObject prefab=Resources.Load<GameObject>(string.Format(path,lID,index));
		if (!prefab) {
			prefab=Resources.Load<GameObject>("Image/Common/" + index);
		}
		if (prefab) {
			return prefab.GetComponent<SpriteRenderer>().sprite;
		}		
		return null;
	}		

	public void InitImage(GameObject image)
	{
	}

	//初始化Image组件
	public void InitImage(Image img,string index,LanguageID lID)
	{
		// If the base sprite is missing, the Image is left untouched.
		Sprite obj=GetSpriteResource(lID,index);
		if (obj == null) {
			return;
		}
		float alpha = img.color.a;
		// The tint is reset to white while the current alpha is kept.
		img.color = new Color (1, 1, 1, alpha);
		img.sprite = obj;
		Sprite objDown=GetSpriteResource(lID,index+"_Down");
		Sprite objGray=GetSpriteResource(lID,index+"_Gray");
		Button btn=img.GetComponent<Button> ();
		if (btn) {
			if (objDown || objGray) {
				SpriteState ss=new SpriteState ();
				// Starts from the button's existing sprite state, so a missing "_Down" or "_Gray"
				// variant keeps the old pressed or disabled sprite.
				ss = btn.spriteState;
				if (objDown) {
					ss.pressedSprite = objDown;
				}
				if (objGray) {
					ss.disabledSprite = objGray;
				}
				btn.spriteState = ss;
			}
		}
	}
}
