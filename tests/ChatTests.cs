/*
 * Exercises three chat pieces. A channel selector writes its channel into a child Text, and a
 * click makes the ChatGui show that channel. An app-id checker shows a red warning in its
 * Description until the chat app id is set. Chat settings are copied field by field from
 * AppSettings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Photon.Pun;
using Photon.Realtime;
using Xunit;
using static Play;

public class ChatTests
{
    [Fact]
    public void ChannelSelectorLabelsItsButtonAndAClickShowsItsChannel()
    {
        Load(1);
        var chat = new GameObject("Chat").AddComponent<ChatGui>();
        var selector = new GameObject("Canal").AddComponent<ChannelSelector>();
        var label = new GameObject("Texto").AddComponent<Text>();
        label.transform.parent = selector.transform;
        selector.SetChannel("General");
        Assert.Equal("General", label.text);
        // SendMessage invokes the handler by name, so the click reaches the selector with no
        // pointer raycast.
        selector.gameObject.SendMessage("OnPointerClick", new PointerEventData());
        Assert.Equal("General", chat.shownChannel);
    }

    [Fact]
    public void AppIdCheckWarnsWhileTheChatAppIdIsEmpty()
    {
        Load(1);
        var checker = new GameObject("Check").AddComponent<ChatAppIdCheckerUI>();
        // A frame runs before Description is assigned, so the checker has to get through an update
        // with no Text set.
        Engine.Frame();
        checker.Description = new GameObject("Aviso").AddComponent<Text>();
        Engine.Frame();
        Assert.StartsWith("<Color=Red>WARNING:</Color>", checker.Description.text);
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat-app";
        Engine.Frame();
        Assert.Equal("", checker.Description.text);
    }

    [Fact]
    public void ChatSettingsCopyTheAppsWithNullForBestRegionAndDefaultServer()
    {
        var app = new AppSettings { AppIdChat = "chat-app", AppVersion = "beta1", NetworkLogging = DebugLevel.Info, Protocol = ConnectionProtocol.Tcp };
        var chat = app.GetChatSettings();
        Assert.Equal(("chat-app", "beta1", DebugLevel.Info, ConnectionProtocol.Tcp), (chat.AppId, chat.AppVersion, chat.NetworkLogging, chat.Protocol));
        // Coalescing the two fields makes a single assertion that both are null while the app
        // leaves them unset.
        Assert.Null(chat.FixedRegion ?? chat.Server);
        app.FixedRegion = "eu";
        app.Server = "ns.example";
        chat = app.GetChatSettings();
        Assert.Equal(("eu", "ns.example"), (chat.FixedRegion, chat.Server));
    }
}
