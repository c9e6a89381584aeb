/*
 * Creates a Discord SDK client when the object starts and publishes a rich presence activity with
 * fixed details, a fixed state and the large image key "gameicon". Update pumps the SDK every
 * frame so that queued callbacks, such as the UpdateActivity result, are delivered.
 */
using Discord;
using UnityEngine;

public class DiscordController : MonoBehaviour
{
    private const long DiscordAppIdPlaceholder = 0L;

    public Discord.Discord discord;

    public string details;
    public string state;
    public string image;
    // Start is called before the first frame update
    void Start()
    {
        discord = new Discord.Discord(DiscordAppIdPlaceholder, (System.UInt64)Discord.CreateFlags.Default);
        var activityManager = discord.GetActivityManager();
        var activity = new Discord.Activity
        {
            Details = "Release coming soon",
            State = "Developing",
            Assets =
            {
                LargeImage = "gameicon"
            }
        };

        activityManager.UpdateActivity(activity, (res) =>
        {
            if (res == Result.Ok)
            {
                return;
            }
            else
            {
                return;
            }
        });
    }


    // Update is called once per frame
    void Update()
    {
        // RunCallbacks dispatches pending SDK results and events. The discord field is only
        // assigned in Start, which Unity runs before the first Update.
        discord.RunCallbacks();
    }
}
