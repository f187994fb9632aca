using System;
using UnityEngine.UI;

// A yes/no question (prefab "ConfirmPopUp"); the answer is given once, then it closes.
public class ConfirmPopUpController : BasePopUp
{
    public static ConfirmPopUpController instance;

    public Text txtInfo;

    Action<bool> m_Answer;

    public static ConfirmPopUpController CreateAlert()
    {
        instance = Show<ConfirmPopUpController>("ConfirmPopUp");
        return instance;
    }

    public void Show(string info, Action<bool> answer)
    {
        txtInfo.text = info;
        m_Answer = answer;
    }

    public void OnClickYes()
    {
        Answer(true);
    }

    public void OnClickNo()
    {
        Answer(false);
    }

    void Answer(bool yes)
    {
        Action<bool> answer = m_Answer;
        m_Answer = null;
        Close();
        if (answer != null)
        {
            answer(yes);
        }
    }
}
