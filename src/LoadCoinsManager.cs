/*
 * Pauses the game while its object is active and shows the static coin count from
 * GameStateManager; on disable it restores normal speed unless the game-over panel is showing.
 */
using TMPro;
using UnityEngine;

public class LoadCoinsManager : MonoBehaviour
{
    
    public TextMeshProUGUI coinCountT;
    public GameObject GameoverPanel;

    private void OnEnable()
    {
        Time.timeScale = 0f;
        coinCountT.text = GameStateManager.CoinCount.ToString();
    }

    private void OnDisable()
    {
        /*
         *当游戏Over的时候就不用回复Time.scale,因为游戏已经停止,
         *当继续游戏的时候再回复Time.scale,有效避免加载的时候玩家还能
         *打到小怪.
         */
        if (GameoverPanel.activeSelf)
        {

        }
        else
        {
            Time.timeScale = 1.0f;
        }

        
    }

  
    



}
