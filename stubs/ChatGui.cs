// Stand-in for Photon Chat's demo panel ChatGui: it keeps the channel it shows.
using UnityEngine;

public class ChatGui : MonoBehaviour
{
    public string shownChannel;

    public void ShowChannel(string channelName) => shownChannel = channelName;
}
