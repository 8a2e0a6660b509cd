/*
 * Holds one banner entry: sort order, numeric codes, image and link URLs.
 */
using UnityEngine;

public class BannerForm {

    public int sortNo;
    public int flatform;
    public int type;
    public string imgUrl;
    public string linkUrl;
}
