/*
 * Plays background music and effect sounds through AudioSource components added to the singleton's
 * game object. Clips are held in a dictionary keyed by Sound.Type: the inspector clips go in at
 * Init as permanent entries, and Load adds clips from asset bundles that Clear may drop again.
 * Play sorts a type by its range in the enum, sending music to one looping source and effects to
 * the first idle channel of a fixed pool. Before Init there are no sources or clips, so Play only
 * logs errors or does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Linq;

//---------------------------------------------------------------------------------------
//  설명: 사운드를 관리한다.
//---------------------------------------------------------------------------------------
public class SoundManager : MonoSingleton<SoundManager>
{
    //---------------------------------------------------------------------------------------
    //  멤버 변수
    //---------------------------------------------------------------------------------------
    [SerializeField]
    private AudioClip[] clips;      // 사운드 파일

    /// <summary>
    /// One effect channel: the sound type and unit id it was last given, and its AudioSource; Clear
    /// and Stop reset the type and id to None and 0.
    /// </summary>
    private class SoundInfo
    {
        public Sound.Type soundType;
        public int unitId;
        public AudioSource soundSource = new AudioSource();
    };

    /// <summary>
    /// A loaded clip; removeAble set to false keeps it through Clear.
    /// </summary>
    private class SoundEffectInfo
    {
        public AudioClip audioClip;
        public bool removeAble = true;

        public SoundEffectInfo(AudioClip theAudioClip, bool theRemoveAble)
        {
            audioClip = theAudioClip;
            removeAble = theRemoveAble;
        }
    }

    /// <summary>
    /// muteBackground is read only in Init, while muteEffect is copied onto a channel each time an
    /// effect starts, so changing it affects the next effect played.
    /// </summary>
    public bool muteBackground = false;
    public bool muteEffect = false;

    private AssetBundleLoader assetBundleLoader;        // assetBundle Loader
    private StringBuilder stringBuilder = new StringBuilder();

    private List<SoundInfo> soundInfos = new List<SoundInfo>();
    private Dictionary<Sound.Type, SoundEffectInfo> soundEffectInfos = new Dictionary<Sound.Type, SoundEffectInfo>();
    private AudioSource backgroundSource;

    public override void Init()
    {
        assetBundleLoader = UtilManager.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        backgroundSource = gameObject.AddComponent<AudioSource>();
        if (backgroundSource == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        else
        {
            backgroundSource.loop = true;
        }

        if (muteBackground)
        {
            backgroundSource.mute = true;
        }

        // 12개의 컴포넌트를 생성한다.
        for (int i = 0; i < 12; i++)
        {
            // Twelve channels let at most twelve effects play at once; SetInfo drops any request
            // beyond that.
            SoundInfo soundInfo = new SoundInfo();
            soundInfo.soundSource = gameObject.AddComponent<AudioSource>();
            soundInfos.Add(soundInfo);
        }

        Clear();

        // 타이틀 사운드
        AddTitleSounds();
    }

    public void Clear()
    {
        foreach (var iter in soundInfos)
        {
            iter.soundType = Sound.Type.None;
            iter.unitId = 0;
            iter.soundSource.Stop();
            iter.soundSource.clip = null;
        }

        // Keys are copied with ToList because removing from a Dictionary while enumerating it
        // throws InvalidOperationException.
        foreach (var iter in soundEffectInfos.Keys.ToList())
        {
            if (!soundEffectInfos[iter].removeAble)
            {
                continue;
            }

            soundEffectInfos.Remove(iter);
        }
    }

    private void AddTitleSounds()
    {
        foreach (AudioClip iter in clips)
        {
            // Each clip's asset name must equal a Sound.Type member name, or Enum.Parse throws
            // ArgumentException; two clips mapping to the same type make Dictionary.Add throw.
            // These entries are added as non-removable, so Clear keeps them.
            soundEffectInfos.Add((Sound.Type)System.Enum.Parse(typeof(Sound.Type), iter.name), new SoundEffectInfo(iter, false));
        }
    }

    public void Load(Sound.Type theType, bool removeAble = true)
    {
        if (theType == Sound.Type.None)
        {
            return;
        }

        // Types at or past Max are rejected, and a type already present is left as is, so a second
        // Load cannot change its removeAble flag.
        if (Sound.Type.Max <= theType)
        {
            return;
        }

        if (assetBundleLoader == null)
        {
            return;
        }

        if (soundEffectInfos.ContainsKey(theType))
        {
            return;
        }

        // The shared builder is reset and the path becomes s/s followed by the enum name, so
        // Sound.Type.ArcherMove gives s/sArcherMove.
        stringBuilder.Length = 0;
        stringBuilder.Append("s/s");
        stringBuilder.Append(theType.ToString());
        AudioClip audioClip = assetBundleLoader.LoadSound(stringBuilder.ToString());
        // A failed bundle load leaves the type missing, so a later Play of it logs an error.
        if (audioClip == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        soundEffectInfos.Add(theType, new SoundEffectInfo(audioClip, removeAble));
    }

    public void Play(Sound.Type theType, int theUnitId = 0)
    {
        if (theType == Sound.Type.None)
        {
            return;
        }

        // A type must be in the dictionary, from AddTitleSounds or Load, before it can be played.
        if (!soundEffectInfos.ContainsKey(theType))
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Marker members split the enum: values strictly between EffectMax and EffectLoopMax loop,
        // BGMTitle up to Max is music, and values between None and EffectMax play once. A value
        // equal to a marker, or between EffectLoopMax and BGMTitle, matches no branch and plays
        // nothing.
        if (Sound.Type.EffectMax < theType && Sound.Type.EffectLoopMax > theType)
        {
            // 이펙트 사운드 - 루프 사운드
            if (theType == Sound.Type.ArcherMove)
            {
                // ArcherMove is tracked per unit: it needs a nonzero id and is refused when any
                // channel already holds that id, whatever its type.
                if (theUnitId == 0)
                {
                    CLog.Instance.ErrorLog();
                    return;
                }

                foreach(var iter in soundInfos)
                {
                    if (iter.unitId == theUnitId)
                    {
                        CLog.Instance.ErrorLog();
                        return;
                    }
                }

                SetInfo(theType, theUnitId, true);
            }
            else
            {
                // Other looping effects use id 0, so they are stopped by calling Stop with id 0.
                SetInfo(theType, 0, true);
            }
        }
        else
        {
            if (Sound.Type.BGMTitle <= theType && Sound.Type.Max > theType)
            {
                // BGM
                if (backgroundSource == null)
                {
                    return;
                }

                AudioClip audioClip = soundEffectInfos[theType].audioClip;
                if (audioClip == null)
                {
                    return;
                }

                // Comparing clips keeps the current track from restarting; Stop with backGround
                // true clears the clip so the same track can start again.
                if (backgroundSource.clip == audioClip)
                {
                    // 동일한 BGM 은 다시 재생하지 않는다.
                    return;
                }

                backgroundSource.clip = audioClip;
                backgroundSource.Play();
            }
            else if (Sound.Type.None < theType && Sound.Type.EffectMax > theType)
            {
                // 이펙트 사운드 - 원샷 사운드
                SetInfo(theType, 0, false);
            }
        }
    }

    private void SetInfo(Sound.Type theType, int theUnitId, bool loop)
    {
        AudioClip audioClip = soundEffectInfos[theType].audioClip;
        if (audioClip == null)
        {
            return;
        }

        // With all twelve channels busy the sound is dropped without an error.
        SoundInfo soundInfo = FindNotPlayingInfo();
        if (soundInfo == null)
        {
            return;
        }

        soundInfo.soundType = theType;
        soundInfo.unitId = theUnitId;
        soundInfo.soundSource.loop = loop;
        soundInfo.soundSource.mute = muteEffect;

        if (loop)
        {
            soundInfo.soundSource.clip = audioClip;
            soundInfo.soundSource.Play();
        }
        else
        {
            soundInfo.soundSource.clip = null;
            soundInfo.soundSource.PlayOneShot(audioClip);
        }
    }

    /// <summary>
    /// A channel counts as free once its source stops playing, even though its type and id were not
    /// reset.
    /// </summary>
    private SoundInfo FindNotPlayingInfo()
    {
        foreach (var iter in soundInfos)
        {
            if (iter.soundSource.isPlaying == false)
            {
                return iter;
            }
        }
        return null;
    }

    public void Stop(bool backGround, Sound.Type type, int id = 0)
    {
        if (backGround)
        {
            backgroundSource.Stop();
            backgroundSource.clip = null;
        }
        else
        {
            foreach (var iter in soundInfos)
            {
                // Only the first channel matching both id and type is stopped; the default id 0
                // matches sounds started without a unit.
                if(iter.unitId != id)
                {
                    continue;
                }

                if (iter.soundType != type)
                {
                    continue;
                }

                iter.soundSource.Stop();
                iter.soundType = Sound.Type.None;
                iter.unitId = 0;
                break;
            }
        }
    }

    public void SetVolume(bool backGround, float volume)
    {
        // Before Init this returns for both kinds, because backgroundSource is created there.
        if (backgroundSource == null)
        {
            return;
        }

        if (backGround)
        {
            backgroundSource.volume = volume;
        }
        else
        {
            foreach (var iter in soundInfos)
            {
                // The volume stays on each AudioSource, so idle channels with type None also take
                // it and keep it for effects played on them later.
                if(Sound.Type.EffectLoopMax <= iter.soundType)
                {
                    // EffectLoopMax 이전의 사운드만 Volume 을 조정한다.
                    continue;
                }

                iter.soundSource.volume = volume;
            }
        }
    }

    public bool IsPlay(Sound.Type type)
    {
        // Only the first channel whose recorded type matches is checked; a finished sound keeps
        // its type, so this can give false while another channel still plays that type.
        foreach (var iter in soundInfos)
        {
            if (iter.soundType == type)
            {
                return iter.soundSource.isPlaying;
            }
        }

        return false;
    }
}
