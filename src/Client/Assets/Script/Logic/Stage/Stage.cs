/*
 * Base class for the game's stages, driven by a StageManager: Init records that owner and then
 * runs the SetType and OnInit hooks in that order, and the other virtual hooks are empty defaults
 * for derived stages to override. Change passes a stage switch request up to the owner.
 */
using System;

//---------------------------------------------------------------------------------------
//  설명: Stage 클래스 - 여러 Manager 의 최상위 클래스이다.
//---------------------------------------------------------------------------------------
public class Stage
{
    public enum Type
    {
        None,
        Title,
        Lobby,
        Game
    };

    //---------------------------------------------------------------------------------------
    //  멤버 변수
    //---------------------------------------------------------------------------------------
    protected Stage.Type type;
    /// <summary>
    /// Owning manager, set by Init; Change checks it and refuses to switch while it is still null.
    /// </summary>
    protected StageManager parent;

    //---------------------------------------------------------------------------------------
    //  프로퍼티
    //---------------------------------------------------------------------------------------
    public Stage.Type TheType
    {
        // Stays None, the enum's default, unless an override of SetType assigns it.
        get { return type; }
    }

    //---------------------------------------------------------------------------------------
    //  멤버 함수
    //---------------------------------------------------------------------------------------
    public virtual void SetType()
    {

    }

    protected virtual void OnInit()
    {

    }

    public virtual void OnUpdate()
    {

    }

    public virtual void Entering()
    {

    }

    public virtual void Leaving()
    {

    }

    public virtual void Loading(StageManager.LoadingState loadingStage)
    {

    }

    public virtual void AddLoadingArgument(object argument)
    {

    }

    public void Init(StageManager theParent)
    {
        parent = theParent;
        // SetType runs before OnInit, so a derived stage's type is already set while its own
        // initialization runs.
        SetType();
        OnInit();
    }

    protected void Change(Stage.Type theType)
    {
        if(parent == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        parent.Change(theType);
    }
}
