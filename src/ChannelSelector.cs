/*
 * A clickable UI item that stores a channel name, shows it in its child Text, and asks the scene's
 * ChatGui to display that channel when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChannelSelector : MonoBehaviour, IPointerClickHandler
{
    public string Channel;


    public void SetChannel(string channel)
    {
        this.Channel = channel;

        this.GetComponentInChildren<Text>().text = this.Channel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<ChatGui>().ShowChannel(this.Channel);
    }
}
