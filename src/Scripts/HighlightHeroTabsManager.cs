/*
 * Highlights one hero-class tab button under this object. The chosen tab is enlarged, its shader
 * sprite is hidden, its label and background are raised in draw depth and its label is tinted with
 * a class color. The other tabs are reset to grey, normal scale and low depth. Awake builds three
 * parallel lists from each child tab, and the public HighlightTab... methods pass fixed indices 0
 * to 4 into them. The child order under this object therefore decides which tab each method
 * highlights.
 */
using System.Collections.Generic;
using UnityEngine;
public class HighlightHeroTabsManager : Singleton<HighlightHeroTabsManager> {
	
	/// <summary>
	/// The three lists are parallel: index i in each one belongs to the i-th child tab.
	/// </summary>
	private List<UISprite> backgroundSprite = new List<UISprite>();
	private List<UISprite> shaderSprite = new List<UISprite>();
	private List<UILabel> labels = new List<UILabel>();
	
	private void Awake(){
		// Each tab child needs at least three children: the label at 0, the shader sprite at 1 and
		// the background at 2.
		foreach(Transform t in transform){
			labels.Add(t.GetChild(0).GetComponent<UILabel>());
			shaderSprite.Add(t.GetChild(1).GetComponent<UISprite>());
			backgroundSprite.Add(t.GetChild(2).GetComponent<UISprite>());
		}
	}
	
	private static void HighligtTabs(UILabel label, UISprite shader, UISprite background){
		
		
		foreach(UISprite s in Singleton<HighlightHeroTabsManager>.instance.shaderSprite){
			if(s == shader){
				s.enabled = false;
				// The shader's parent is the tab itself, which is scaled to 1.2 with z set to 0.
				// The other tabs go back to 1 by 1 by 0.
				s.transform.parent.localScale = new Vector3(1.2f,1.2f,0);
			}else{
				s.enabled = true;
				s.transform.parent.localScale = new Vector3(1,1,0);
			}		
		}
		
		foreach(UILabel l in Singleton<HighlightHeroTabsManager>.instance.labels){
			if(l == label){
				// A depth-6 label over a depth-5 background draws the selected tab above the
				// others, whose label and background sit at 2 and 1.
				l.depth = 6;
			}else{
				l.depth = 2;
			}		
		}
		
		foreach(UISprite s in Singleton<HighlightHeroTabsManager>.instance.backgroundSprite){
			if(s == background){
				s.depth = 5;
			}else{
				s.depth = 1;
			}		
		}
	}
	
	/// <summary>
	/// Picks the color by comparing the label text with the localized tab names. A tint therefore
	/// applies only if the label shows exactly that string in the current language; otherwise the
	/// label keeps its previous color.
	/// </summary>
	private static void TabColor(UILabel me){
		foreach(UILabel l in Singleton<HighlightHeroTabsManager>.instance.labels){
			if(l == me){
				if(l.text == RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Tab_Archer)){
					// Example: 100/255, 5/255 and 142/255 come to about 0.39, 0.02 and 0.56.
					l.color = new Color(100/255f, 5f/255f, 142/255f);
				}
				if(l.text == RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Tab_Berserker)){
					l.color = new Color(152/255f, 0, 0);
				}
				if(l.text == RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Tab_Juggernaut)){
					l.color = new Color(254/255f, 218/255f, 0/255f);
				}
				if(l.text == RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Tab_Shieldmaiden)){
					l.color = new Color(9/255f, 63/255f, 137/255f);
				}
				if(l.text == RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Tab_Warbringer)){
					l.color = new Color(96/255f, 248/255f, 0/255f);
				}
			}else{
				// Unselected labels all get the same grey of 200/255, about 0.78 per channel.
				l.color = new Color(200/255f, 200/255f, 200/255f);
			}
		}
	}	
	
	
	/// <summary>
	/// Uses index 0 of all three lists. With fewer than five tab children, the higher-index methods
	/// throw on the list access.
	/// </summary>
	public static void HighlightTabArcher(){
		
		HighligtTabs(Singleton<HighlightHeroTabsManager>.instance.labels[0],Singleton<HighlightHeroTabsManager>.instance.shaderSprite[0], Singleton<HighlightHeroTabsManager>.instance.backgroundSprite[0]);
		TabColor(Singleton<HighlightHeroTabsManager>.instance.labels[0]);
	}
	
	public static void HighlightTabBerserker(){
		HighligtTabs(Singleton<HighlightHeroTabsManager>.instance.labels[1],Singleton<HighlightHeroTabsManager>.instance.shaderSprite[1],Singleton<HighlightHeroTabsManager>.instance.backgroundSprite[1]);
		TabColor(Singleton<HighlightHeroTabsManager>.instance.labels[1]);
	}
	
	public static void HighlightTabShieldMaiden(){
		HighligtTabs(Singleton<HighlightHeroTabsManager>.instance.labels[2],Singleton<HighlightHeroTabsManager>.instance.shaderSprite[2],Singleton<HighlightHeroTabsManager>.instance.backgroundSprite[2]);
		TabColor(Singleton<HighlightHeroTabsManager>.instance.labels[2]);
	}
	
	public static void HighlightTabJuggernaut(){
		HighligtTabs(Singleton<HighlightHeroTabsManager>.instance.labels[3],Singleton<HighlightHeroTabsManager>.instance.shaderSprite[3],Singleton<HighlightHeroTabsManager>.instance.backgroundSprite[3]);
		TabColor(Singleton<HighlightHeroTabsManager>.instance.labels[3]);
	}
	
	public static void HighlightTabWarBringer(){
		HighligtTabs(Singleton<HighlightHeroTabsManager>.instance.labels[4],Singleton<HighlightHeroTabsManager>.instance.shaderSprite[4],Singleton<HighlightHeroTabsManager>.instance.backgroundSprite[4]);
		TabColor(Singleton<HighlightHeroTabsManager>.instance.labels[4]);
	}
	
}
