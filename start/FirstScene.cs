// The content of the first scene, server_connect, as the game's boot path finds it: the persistent
// singletons that the code looks up with FindObjectOfType instead of creating them.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class FirstScene
{
    public const string Name = "server_connect";

    public static void Register()
    {
        SceneManager.SceneBuilders[Name] = scene => Build();
    }

    static void Build()
    {
        // Once the boot objects are made they outlive every scene load, as in Unity.
        if (Object.FindObjectOfType<GameAppStateManager>() != null)
        {
            return;
        }
        new GameObject("TextTableManager").AddComponent<TextTableManager>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("NotificationManager").AddComponent<NotificationManager>();
        new GameObject("AssetManager").AddComponent<AssetManager>();
        new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
        new GameObject("ConnectionManager").AddComponent<ConnectionManager>();
        new GameObject("GameAppStateManager").AddComponent<GameAppStateManager>();
    }
}
