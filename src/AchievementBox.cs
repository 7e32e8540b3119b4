/*
 * Shows one achievement record as a grid row. UpdateElement fills the icon, the highlighted
 * background, the colored name and the description, and shows either a complete button or a
 * progress bar, based on the record the grid passes in. Both tap handlers use the stored record,
 * so they depend on UpdateElement having run first.
 */
using UnityEngine;
public class AchievementBox : GridElement {
    
    public tk2dSprite icon;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh descLabel;
    public tk2dButton completeButton;

    public AchievementPopup achievementPopup;
	public AudioClip tapSound;
    private string achievement_id;
    private int progress;
	public ProgressBar progressBar;
    private int maxProgress;
	
    private ServiceAchievementData achievementData;



    public override void UpdateElement(int index,DorvaDex.Data.DataObject data) {
        _index = index;
        // The data must be a ServiceAchievementData, because any other type yields null here.
        achievementData = data as ServiceAchievementData;

        // An empty icon name or "0" falls back to the default victory icon.
        if(achievementData.icon.Length > 0 && achievementData.icon != "0") {
            Managers.Sprite.SwapSprite(icon,TSprite.UI,achievementData.icon);
        } else {
            Managers.Sprite.SwapSprite(icon,TSprite.UI,"icon_victory.png");
        }

        tk2dSlicedSprite ogd = this.GetComponent<tk2dSlicedSprite>();
        if(ogd != null) {
            // The row background shows the "on" state only when this achievement is the one the
            // popup has selected.
            if(achievementPopup.getSelectedAchievement() == achievementData.achievement_id) {
                Managers.Sprite.SwapSprite(ogd,TSprite.UI,"scale9_objectiverow_on");
            } else {
                Managers.Sprite.SwapSprite(ogd,TSprite.UI,"scale9_objectiverow_off");
            }
            // Build regenerates the sliced sprite after its sprite has been swapped.
            ogd.Build();
        }


        // Puts an inline color tag, made from the record's color plus "FF", in front of the name.
        nameLabel.text ="^C" + achievementData.color + "FF" + achievementData.name;
        descLabel.text = achievementData.description;
        // A status of 1 shows only the complete button. Any other status shows the progress bar,
        // filled to progress out of max_progress.
        if(achievementData.status == 1) {
            completeButton.gameObject.SetActive(true);
			progressBar.gameObject.SetActive(false);
        } else {

            progressBar.SetValue(achievementData.progress,achievementData.max_progress);
            completeButton.gameObject.SetActive(false);
			progressBar.gameObject.SetActive(true);
        }
    }
	
	public void OnTappedButton()
	{
		Managers.Audio.PlaySound(tapSound);
        achievementPopup.LoadAchievement(achievementData);
	}

    public void onCompleteTapped() {
        Managers.Achievement.completeAchievement(achievementData.achievement_id);
    }

}
