/// <summary>
/// User-level values kept across launches in UserData.json: audio settings, the new game count and
/// the store purchases a new game starts with.
/// </summary>
[System.Serializable]
public class UserData
{
    public float sfxVolume = 1f;
    public float bgmVolume = 1f;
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
}
