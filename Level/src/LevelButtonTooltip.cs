/*
 * Fills in and positions a shared level tooltip: level name and number, setting, the player's
 * score and the developer score, and either hob progress or gold found. It is placed above the
 * hovered button and kept inside its parent's rectangle. It hides half a second after the pointer
 * leaves, unless Show runs again first and cancels the pending hide.
 */
using System.Collections;
using System.Collections.Generic;
using Level;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils;
using TMPro;
using UnityEngine;

public class LevelButtonTooltip : MonoBehaviour{
    [SerializeField] private TextMeshProUGUI lvlName;
    [SerializeField] private TextMeshProUGUI setting;
    [SerializeField] private TextMeshProUGUI score;
    [SerializeField] private TextMeshProUGUI devScore;
    [SerializeField] private TextMeshProUGUI hobs;
    
    /// <summary>
    /// Holds the pending delayed hide; it is non-null while a hide is scheduled and has not
    /// finished.
    /// </summary>
    private Coroutine _hideCoroutine;
    
    internal void Show(CountryHeroesLevelConfig levelConfig, GameObject button, string sceneName){
        this.gameObject.SetActive(true);
        // Moving to another button within 0.5 s cancels the hide, so the tooltip stays visible and
        // is refilled.
        if(_hideCoroutine != null){
            StopCoroutine(_hideCoroutine);
            _hideCoroutine = null;
        }

        lvlName.text = LocalizationManager.Instance.GetString(levelConfig.LevelType.ToString());
        lvlName.text += " " + levelConfig.LevelNum;
        
        setting.text = LocalizationManager.Instance.GetString(levelConfig.SettingType.ToString());

        score.text = LocalizationManager.Instance.GetString("UI_your_score");
        var profile = ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var result = profile.GetLevelResult(sceneName);
        score.text += " " + result.Score;
        
        devScore.text = LocalizationManager.Instance.GetString("UI_developer_score");
        devScore.text += " " + levelConfig.BestScore;
        
        CheckAreaTooltip(button);

        // Levels "9" and "10" get a fixed shift of 3 units left or right. The shift is applied
        // after CheckAreaTooltip, so it is not clamped.
        if (levelConfig.LevelNum == "9") {
            transform.position -= new Vector3(3, 0, 0);
        }
        
        if (levelConfig.LevelNum == "10") {
            transform.position += new Vector3(3, 0, 0);
        }

        // With a hob resource, progress is the persistent count whose name is the resource name
        // followed by NumForHobs, shown out of 3. For example, name "H" with NumForHobs 4 reads
        // "H4". Without one, it shows gold collected out of GoldOnLevel.
        if(levelConfig.HobResource != null){
            hobs.text = LocalizationManager.Instance.GetString("UI_hob_found");
            hobs.text += " " + ResourceMarket.GetPersistentResources(levelConfig.HobResource.name +
                                                                     levelConfig.NumForHobs) + "/3";
        }
        else{
            hobs.text = LocalizationManager.Instance.GetString("UI_gold_found");
            hobs.text += " " + result.Gold + "/" + levelConfig.GoldOnLevel;
        }
        
        this.gameObject.SetActive(true);
    }

    void CheckAreaTooltip(GameObject button){
        // Anchors the tooltip 1.65 world units above the button, then clamps its right, left and
        // top edges in screen space to the parent rectangle, centred on the parent's position; the
        // bottom edge is not adjusted. Example: parent centre x 500 and width 400 give a right
        // edge of 700, so a 200-wide tooltip at x 650 (right edge 750) moves to x 600.
        var objectScreenPos = Camera.main.WorldToScreenPoint(button.transform.position + Vector3.up * 1.65f);
        var parentRect = transform.parent.GetComponent<RectTransform>().rect;
        var rectTransform = GetComponent<RectTransform>();
        var rect = rectTransform.rect;
        var parentRightPos = Camera.main.WorldToScreenPoint(transform.parent.position).x + parentRect.width / 2;
        var tooltipRightPos = objectScreenPos.x + rect.width / 2;
        if (tooltipRightPos > parentRightPos) {
            objectScreenPos.x -= tooltipRightPos - parentRightPos;
        }

        var parentLeftPos = Camera.main.WorldToScreenPoint(transform.parent.position).x - parentRect.width / 2;
        var tooltipLeftPos = objectScreenPos.x - rect.width / 2;
        if (tooltipLeftPos < parentLeftPos) {
            objectScreenPos.x += parentLeftPos - tooltipLeftPos;
        }

        var parentTopPos = Camera.main.WorldToScreenPoint(transform.parent.position).y + parentRect.height / 2;
        var tooltipTopPos = objectScreenPos.y + rect.height / 2;
        if(tooltipTopPos > parentTopPos){
            objectScreenPos.y -= tooltipTopPos - parentTopPos;
        }
        
        transform.position = Camera.main.ScreenToWorldPoint(objectScreenPos);
    }


    public void Hide(){
        // Repeated exit events do not restart the timer, and a tooltip that is already hidden
        // starts nothing.
        if(_hideCoroutine is not null) return;

        if(!gameObject.activeSelf) return;
        
        _hideCoroutine = StartCoroutine(DelayedHide(0.5f));
    }

    IEnumerator DelayedHide(float delay){
        yield return new WaitForSeconds(delay);
        // Cleared before deactivating, so a later Show sees no pending hide.
        _hideCoroutine = null;
        gameObject.SetActive(false);
    }

    private void OnDisable(){
    }
}
