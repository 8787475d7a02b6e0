using UnityEngine;

/// <summary>
/// Signs in to the social platform at start, on the object tagged "PlayManager". isAuthenticated
/// holds the sign-in result. The game has no network check of its own, so hasInternetConnection
/// turns true once the platform has answered, whatever the answer.
/// </summary>
public class PlayManager : MonoBehaviour
{
    public bool hasInternetConnection;
    public static bool isAuthenticated;

    void Start()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            hasInternetConnection = true;
            isAuthenticated = success;
        });
    }
}
