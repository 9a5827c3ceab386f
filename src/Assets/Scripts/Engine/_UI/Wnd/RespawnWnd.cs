/*
 * Respawn window: it reports WndType.Respawn and, on init, fills the respawn button's label and
 * its shadow label from the same text entry.
 */
using UnityEngine;

public class RespawnWnd : Wnd
{
	public RespawnWnd() 
	{
	}

	public override void SetType()
	{
		this.wndType = WndType.Respawn;
	}

	protected override void OnInit()
	{
		base.OnInit();
		this.InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		this.uiLabelSetter.Init(this.transform);
        // Both labels use one text type so the shadow always shows the same words as the label.
        this.uiLabelSetter.AddLabelPathAndTextType("ButtonRespawn/LabelRespawn", TextType.RespawnWnd_InitUILabelSetter01);	
        this.uiLabelSetter.AddLabelPathAndTextType("ButtonRespawn/LabelRespawnShadow", TextType.RespawnWnd_InitUILabelSetter01);	
        this.uiLabelSetter.SetUILabelText();
	}
}
