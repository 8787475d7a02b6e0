using System.IO;
using UnityEngine;

/// <summary>
/// User-level values on the object tagged "UserDataHandler". Every scene has its own copy: Awake
/// loads UserData.json from persistent data and OnDestroy, which a scene change triggers, writes it
/// back, so the values carry over to the next scene and launch. The file is encrypted like the
/// save files.
/// </summary>
public class UserDataHandler : MonoBehaviour
{
    public float sfxVolume;
    public float bgmVolume;
    public bool sfxMute;
    public bool bgmMute;

    public int numberOfNewGame;

    public int bought_condom;
    public int bought_tampon;
    public int bought_bones;
    public int bought_nappy;
    public int bought_poo;
    public int bought_clothes;
    public int bought_trash;
    public int bought_cig;
    public float bought_slime;

    string path;

    void Awake()
    {
        path = Application.persistentDataPath + "/UserData.json";

        // Without a file, the defaults of a new UserData are used.
        UserData userData = new UserData();
        if (File.Exists(path))
        {
            userData = JsonUtility.FromJson<UserData>(FileReader.LoadTextFromPersistentData(path));
        }

        sfxVolume = userData.sfxVolume;
        bgmVolume = userData.bgmVolume;
        sfxMute = userData.sfxMute;
        bgmMute = userData.bgmMute;
        numberOfNewGame = userData.numberOfNewGame;
        bought_condom = userData.bought_condom;
        bought_tampon = userData.bought_tampon;
        bought_bones = userData.bought_bones;
        bought_nappy = userData.bought_nappy;
        bought_poo = userData.bought_poo;
        bought_clothes = userData.bought_clothes;
        bought_trash = userData.bought_trash;
        bought_cig = userData.bought_cig;
        bought_slime = userData.bought_slime;
    }

    void OnDestroy()
    {
        UserData userData = new UserData();
        userData.sfxVolume = sfxVolume;
        userData.bgmVolume = bgmVolume;
        userData.sfxMute = sfxMute;
        userData.bgmMute = bgmMute;
        userData.numberOfNewGame = numberOfNewGame;
        userData.bought_condom = bought_condom;
        userData.bought_tampon = bought_tampon;
        userData.bought_bones = bought_bones;
        userData.bought_nappy = bought_nappy;
        userData.bought_poo = bought_poo;
        userData.bought_clothes = bought_clothes;
        userData.bought_trash = bought_trash;
        userData.bought_cig = bought_cig;
        userData.bought_slime = bought_slime;

        // DataUpdater may have deleted the whole persistent data folder at launch.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(path, Encryption.Encrypt(JsonUtility.ToJson(userData)));
    }
}
