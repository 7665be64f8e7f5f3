/*
 * Shows the terms-agreement panel until the user has accepted once, which is remembered through
 * the PlayerPrefs key TermsView. Init loads both term texts from Resources, sizes the grid row to
 * the first label and resets both checkboxes to unchecked. Each toggle flips its flag and swaps
 * its checked and unchecked images. CheckAllTermsTrue then enables the confirm button only while
 * both flags are set, and confirming stores the key and hides the panel.
 */
using UnityEngine;

public class TermsView : MonoBehaviour
{
    public UIButton btnTerm1Toggle;
    public GameObject objTerm1Foreground;
    public GameObject objTerm1Background;

    private bool isTerm1 = false;

    public UIButton btnTerm2Toggle;
    public GameObject objTerm2Foreground;
    public GameObject objTerm2Background;

    private bool isTerm2 = false;

    public UIButton btnTerm1View;
    public UIButton btnTerm2Confirm;

    public UILabel lbTerm1;
    public UILabel lbTerm1_1;
    public UIGrid grid;
    public UILabel lbTerm2;

    public void Init()
    {
        // GetInt returns 0 when the key is missing, so on a first run the panel is shown. Only the
        // value 1 hides it.
        int val = PlayerPrefs.GetInt( "TermsView" );
        if( val == 1 )
        {
            gameObject.SetActive( false );
            return;
        }
        else
        {
            gameObject.SetActive( true );
        }

        TextAsset service = Resources.Load("Term/Service") as TextAsset;
        TextAsset individual = Resources.Load("Term/Individual") as TextAsset;
        lbTerm1.text = service.text;        
        lbTerm2.text = individual.text;

        // The cell height is taken from lbTerm1 after its text is set, so the next grid row starts
        // below that label.
        grid.cellHeight = lbTerm1.height;        
        grid.Reposition();

        // The early return above means these handlers are attached only while the terms are not
        // yet accepted.
        EventDelegate.Add(btnTerm1Toggle.onClick, new EventDelegate.Callback(Click_Term1Toggle));
        EventDelegate.Add(btnTerm2Toggle.onClick, new EventDelegate.Callback(Click_Term2Toggle));
        EventDelegate.Add(btnTerm1View.onClick, new EventDelegate.Callback(Click_Term1View));
        EventDelegate.Add(btnTerm2Confirm.onClick, new EventDelegate.Callback(Click_Term2Confirm));

        objTerm1Foreground.SetActive(false);
        objTerm1Background.SetActive(true);
        objTerm2Foreground.SetActive(false);
        objTerm2Background.SetActive(true);

        isTerm1 = false;
        isTerm2 = false;
        // The confirm button starts disabled and grey, matching both flags being false.
        btnTerm2Confirm.enabled = false;
        UITexture tex = btnTerm2Confirm.GetComponent<UITexture>();
        if (tex != null)
        {
            tex.color = Color.gray;
        }
    }

    void Click_Term1Toggle()
    {
        if (isTerm1 == true)
        {
            isTerm1 = false;
            objTerm1Foreground.SetActive(false);
            objTerm1Background.SetActive(true);
        }
        else
        {
            isTerm1 = true;
            objTerm1Foreground.SetActive(true);
            objTerm1Background.SetActive(false);
        }

        CheckAllTermsTrue();
    }

    void Click_Term2Toggle()
    {
        if (isTerm2 == true)
        {
            isTerm2 = false;
            objTerm2Foreground.SetActive(false);
            objTerm2Background.SetActive(true);
        }
        else
        {
            isTerm2 = true;
            objTerm2Foreground.SetActive(true);
            objTerm2Background.SetActive(false);
        }

        CheckAllTermsTrue();
    }

    void Click_Term1View()
    {
        Application.OpenURL("https://community.example/terms/2");
    }

    void CheckAllTermsTrue()
    {
        // Both flags must be true. Unchecking either one disables and greys the confirm button
        // again.
        if (isTerm1 == true && isTerm2 == true)
        {
            btnTerm2Confirm.enabled = true;
            UITexture tex = btnTerm2Confirm.GetComponent<UITexture>();
            if (tex != null)
            {
                tex.color = Color.white;
            }
        }
        else
        {
            btnTerm2Confirm.enabled = false;
            UITexture tex = btnTerm2Confirm.GetComponent<UITexture>();
            if (tex != null)
            {
                tex.color = Color.gray;
            }
        }
    }

    void Click_Term2Confirm()
    {
        // Storing 1 before hiding makes every later Init hide the panel at once.
        PlayerPrefs.SetInt( "TermsView", 1 );
        gameObject.SetActive(false);
    }
}
