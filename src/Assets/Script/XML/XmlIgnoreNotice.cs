/*
 * Saved marker; XmlNoticeManager compares its noticeNumber with the Number constant.
 */
using UnityEngine;

public class XmlIgnoreNotice
{
    public string noticeNumber = string.Empty;
}
