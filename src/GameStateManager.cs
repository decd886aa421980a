/*
 * Runs the game scene's shop, save data and menus, keeping coins, the equipped projectile and
 * bought weapons in ES3 under "coin", "weapon" and "weapon_package". Start loads the equipped ID
 * into the PolygonFireProjectile on PolygonFireOBJ and loads the coin count, writing 0 for any key
 * that is missing. BuyWeapon checks ownership and then price through hasEnoughCoin. It then equips
 * the weapon, appends it through SaveWeaponIntoPack and deducts the price, saving each change at
 * once.
 */
using System;
using System.Collections.Generic;
using PolygonArsenal;
using TMPro;
using Together;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameStateManager : MonoBehaviour
{
    public GameObject GameoverPanel;
    public GameObject PolygonFireOBJ;
    /// <summary>
    /// Static, so it keeps its value across scene loads and LoadCoinsManager reads it without a
    /// reference; Start still overwrites it from the save.
    /// </summary>
    public static int CoinCount = 0;
    public GameObject BuyResponse;
    public GameObject OptionsPanel;
    public GameObject CoinNotEnough;
    public TextMeshProUGUI shopCoinCountT;
    /// <summary>
    /// Price in coins by weapon ID; an ID missing here makes the indexer in hasEnoughCoin and
    /// BuyWeapon throw KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, int> weaponPrice = new Dictionary<int, int>
    {
        {12, 50 },
        {13, 50 },
        {14, 50 },
        {15, 50 },
        {22, 50 },
        {18, 200 },
        {36, 688 },
        {19, 200 },
        {20, 350 },
        {21, 350 },
        {24, 1288 },
        {60, 8888 },
    };



    public void returnMain()
    {
        // Time.timeScale outlives scene loads, so a paused scale of 0 would otherwise carry into
        // the loaded scene.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(0);
    }

    //看广告获得一点钱
    public void playADS()
    {
        if (TGSDK.CouldShowAd("YOUR_AD_PLACEMENT_ID"))//传入广告位ID
        {
            TGSDK.ShowAd("YOUR_AD_PLACEMENT_ID");//传入广告位ID
        }

        // Assigned with =, so each call replaces the previous callback. The coins are saved at once,
        // as Start loads them again when the scene reloads.
        TGSDK.AdCompleteCallback = (ret) =>
        {
            // 奖励
            // ret为广告位ID
            // 此处放给玩家加钱
            CoinCount += 100;
            shopCoinCountT.text = CoinCount.ToString();
            ES3.Save<int>("coin", CoinCount);
        };
    }



    private void Start()
    {
        
        //加载炮弹脚本信息
        int weaponID;
        // A missing key means nothing was saved yet, so the default 0 is written for later loads
        // to find.
        if (ES3.KeyExists("weapon"))
        {
            weaponID = ES3.Load<int>("weapon");
            print("hello this is the wpid" + weaponID);
        }
        else
        {
            weaponID = 0;
            ES3.Save<int>("weapon", weaponID);
            print("data stored");
        }
        PolygonFireOBJ.GetComponent<PolygonFireProjectile>().currentProjectile = weaponID;


        //加载金币
        if (ES3.KeyExists("coin"))
        {
            CoinCount = ES3.Load<int>("coin");
        }
        else
        {
            CoinCount = 0;
            ES3.Save<int>("coin", CoinCount);
        }

        //FPS设置调整
        Application.targetFrameRate = 60;

    }

    //Save game on quit
    void OnApplicationQuit()
    {
        // Saves the coin count and the projectile equipped now, which ChooseWeapon changes without
        // saving.
        ES3.Save<int>("coin", CoinCount);
        ES3.Save<int>("weapon", PolygonFireOBJ.GetComponent<PolygonFireProjectile>().currentProjectile);
    }

    public void restartGame()
    {
        Time.timeScale = 1.0f;
        // Resets the scale for the same reason as returnMain, then reloads the game scene by name.
        SceneManager.LoadScene("SampleScene");
    }

    public void GameOver()
    {
        GameoverPanel.SetActive(true);
    }

    public void quitGame()
    {
        Application.Quit();
    }

    /*
     * 将购买的武器保存到背包中
     */
    public void SaveWeaponIntoPack(int weaponID)
    {
        // Appends the ID to the saved list without checking for duplicates, or starts a new list
        // holding only this ID; either way the whole list is saved back.
        List<int> weapon_pack = new List<int>();
        if (ES3.KeyExists("weapon_package"))
        {
            weapon_pack = ES3.Load<List<int>
                >("weapon_package");
            weapon_pack.Add(weaponID);
        }
        else
        {
            weapon_pack.Add(weaponID);
        }
        ES3.Save<List<int>>("weapon_package", weapon_pack);
    }


    //检验玩家是否有足够的钱
    public bool hasEnoughCoin(int weaponID)
    {
        // Equal counts as enough: 50 coins buy a 50-coin weapon and leave 0.
        if (CoinCount >= weaponPrice[weaponID])
            return true;
        else
            return false;

    }





    /*
     * --彻底解决微信运行无法保存武器信息的BUG--
     * 购买的逻辑是：
     * 0.判断该武器是否已经被拥有，如果已经被拥有，说明之前已经有过，就不用执行任何操作
     * 1.读取保存的武器信息，如果没有保存的武器包，则直接把武器保存到武器包
     * 2.读取保存的武器信息，如果有保存的武器包
     * 2.1如果有保存的武器包信息，则说明初始化过，则在现在的武器包中添加新的武器
     */
    public void BuyWeapon(int weaponID)
    {

        // Without a saved package nothing is owned, so the else branch skips the ownership check
        // and goes straight to the price check.
        if (ES3.KeyExists("weapon_package"))   //判断该武器包是不是空的，说明已经初始化过了
        {
            List<int> weapon_pack
                = ES3.Load<List<int>
                >("weapon_package");
            if (!weapon_pack.Contains(weaponID))  //先判断是否已经购买过
            {
                if(!hasEnoughCoin(weaponID))    //判断钱是否足够
                {
                    // Returns before anything is equipped or saved, so a failed purchase changes
                    // no state.
                    BuyResponse.GetComponentInChildren<TextMeshProUGUI>().text = "复读币不足!";
                    BuyResponse.SetActive(true);
                    return; //不购买该武器
                }

                // Equip and save, add to the package, show the result, then deduct and save the
                // coins; 200 coins buying ID 18 (price 200) leave 0.
                PolygonFireOBJ.GetComponent<PolygonFireProjectile>().currentProjectile = weaponID;//当前武器切换为该武器
                ES3.Save<int>("weapon", weaponID);//保存当前使用的武器的信息
                SaveWeaponIntoPack(weaponID);//保存武器到武器包

                BuyResponse.GetComponentInChildren<TextMeshProUGUI>().text = "购买成功!";
                BuyResponse.SetActive(true);

                CoinCount -= weaponPrice[weaponID];
                shopCoinCountT.text = CoinCount.ToString();
                ES3.Save<int>("coin", CoinCount);

                print("购买成功!");


            }
            else
            {
                // An owned weapon is neither equipped nor charged again.
                BuyResponse.SetActive(true);
                BuyResponse.GetComponentInChildren<TextMeshProUGUI>().text = "已经购买过该炮弹!";
                print("购买过该武器");
            }
        }
        else
        {
            if (!hasEnoughCoin(weaponID))    //判断钱是否足够
            {
                BuyResponse.GetComponentInChildren<TextMeshProUGUI>().text = "复读币不足!";
                BuyResponse.SetActive(true);
                return; //不购买该武器
            }

            // Same steps as the branch above; SaveWeaponIntoPack then creates the package with
            // this one ID.
            PolygonFireOBJ.GetComponent<PolygonFireProjectile>().currentProjectile = weaponID;//当前武器切换为该武器
            ES3.Save<int>("weapon", weaponID);//保存当前使用的武器的信息
            SaveWeaponIntoPack(weaponID);//保存武器到武器包

            BuyResponse.GetComponentInChildren<TextMeshProUGUI>().text = "购买成功!";
            BuyResponse.SetActive(true);

            CoinCount -= weaponPrice[weaponID];
            shopCoinCountT.text = CoinCount.ToString();
            ES3.Save<int>("coin", CoinCount);

            print("购买成功!");
        }




    }







    public void ChooseWeapon(int weaponID)
    {

        // Only the live component changes; the "weapon" key is written by OnApplicationQuit, not
        // here.
        PolygonFireOBJ.GetComponent<PolygonFireProjectile>().currentProjectile = weaponID;
        
        
    }

    public void resetWeapons()
    {
        // With these keys gone, the next Start saves 0 for coins and weapon; the package stays
        // absent until a purchase.
        ES3.DeleteKey("weapon");
        ES3.DeleteKey("coin");
        ES3.DeleteKey("weapon_package");
        SceneManager.LoadScene("SampleScene");
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Moving the panel to the end of its parent's children draws it above its UI siblings.
            OptionsPanel.transform.SetAsLastSibling();
            OptionsPanel.SetActive(true);
        }

    }
}
