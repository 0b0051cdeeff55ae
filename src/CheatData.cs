/*
 * Pairs a display name with an ExecuteCheat delegate; ExecuteCheat invokes that delegate when one
 * is set and does nothing when it is null.
 */
using Playground;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using App = Playground.App;


[System.Serializable]
public class CheatData {
    public string m_name;
    public ExecuteCheat m_cheat;

    public CheatData(string a_name, ExecuteCheat a_cheat) {
        m_name = a_name;
        m_cheat = a_cheat;
    }

    public void ExecuteCheat() {
        if (m_cheat != null) {
            m_cheat();
        }
    }
}
