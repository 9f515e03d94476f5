/*
 * Shows a picture on a UI Image by turning a Texture into a Texture2D and then into a Sprite.
 * setFriendImage ignores null input.
 */
using UnityEngine;


public class FriendImage : MonoBehaviour
{
    public UnityEngine.UI.Image friendImage;

    public void setFriendPicture(Texture picture)
    {
        Texture2D texture  = picture as Texture2D;
        setFriendPicture(texture);
    }
    public void setFriendPicture(Texture2D picture)
    {
        // The rect covers the whole texture, and the pivot (0,0) is its bottom-left corner.
        Sprite temp = Sprite.Create(picture,new Rect(0, 0, picture.width, picture.height), new Vector2(0f, 0f));
        setFriendPicture(temp);
    }
    public void setFriendPicture(Sprite picture)
    {
        friendImage.sprite = picture;
    }


    public void setFriendImage(Texture picture)
    {
        if(picture!=null)
        {
            setFriendPicture(picture);
        }
    }
}
