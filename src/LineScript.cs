using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LineScript : MonoBehaviour
{
    [SerializeField] private Image ProfileImg;
    [SerializeField] private TextMeshProUGUI NameText, ScoreText;

    public void SetLineData(Texture2D image, string name, int score){
        if (image != null){
            ProfileImg.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2());
        }
        NameText.text = name;
        ScoreText.text = score.ToString();
    }
}
