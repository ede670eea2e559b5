/*
 * Plays a round's result by spinning a pointer light and a ring of animals so that each winning
 * animal stops under the light. Initialize builds the ring once, SetLastResult poses it at the
 * previous round's stop, and ShowResult sets mResultCount to the number of winners and starts the
 * first spin. Update advances both RotationSpeed objects; the frame the ring stops, it starts the
 * effect for the round mode. On_AnimalWinAnimDone, which this class never calls itself, counts
 * that winner off and either spins to the next one or shows the HUD result. One Countdown drives
 * the SPECIAL_3 steps and another cycles the center lights.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 一轮游戏的动画播放模块。
/// </summary>
public class ResultAnim : MonoBehaviour
{
    public float Special3StartDelay = 1.0f;
    
    public float Special3Interval = 0.5f;
    
    public float Special3RotateTime = 1.0f;
    
    public Camera MainCamera;
    
    public UICamera UICamera;
    
    /// <summary>
    /// 指示灯根节点。
    /// </summary>
    public Transform PointerRoot;

    public GameObject Pointer;

    public Transform CharacterRoot;

    public Transform ResultAnimRoot;

    public GameObject[] CharacterPrefabs;

    public GameObject[] ResultCharacterPrefabs;

    public GameObject Special4Anim;
    public GameObject Special5Anim;

    public GameObject Special3Anim;

    public UVController Special5Counter;

    public GameObject CameraObject;

    public AnimationClip[] CameraBeginAnimations;

    public AnimationClip[] CameraEndAnimations;

    public ColorAnimator ColorAnimator;

    public UVController CenterLights;

    /// <summary>
    /// These Euler vectors are reused across frames, and only their y component is ever changed.
    /// </summary>
    private Vector3 mPointerAngle = Vector3.zero;

    private Vector3 mCharactersRootAngle = Vector3.zero;

    private Vector3 mAnimalAngle = Vector3.zero;

    /// <summary>
    /// 指示灯自动转动的参数设置。
    /// </summary>
    public RotationSpeed PointerSpeed;

    /// <summary>
    /// 动物自动移动的参数设置。
    /// </summary>
    public RotationSpeed AnimalSpeed;

    /// <summary>
    /// One entry per ring slot in ANIMAL_ORDERS order; slot i sits at i * ANGLE_PER_ANIMAL, and the
    /// 1-based positions in a result index it as position - 1.
    /// </summary>
    private Character[] mCharacters;
    
    private GameObject[] mResultCharacters;
    
    private Countdown mCountdown = new Countdown();
    
    private Countdown mCenterLightCountdown = new Countdown();

    private TAckMsgEndRound mRoundResult;
    
    /// <summary>
    /// Winners still to animate; the current winner's index is AnimalCount - mResultCount, so with
    /// 3 winners and 2 left it is 1. Update spins only while this is positive.
    /// </summary>
    private int mResultCount;
    
    private int mSpecial3Visible;

    private int mCenterLightIndex;
    
    /// <summary>
    /// 结构体，代表一只动物。
    /// </summary>
    struct Character
    {
        /// <summary>
        /// 控制该动物的游戏脚本。
        /// </summary>
        public AnimalController Controller;

        /// <summary>
        /// 动物类型。
        /// </summary>
        public AnimalType Type;
    }
    
    /// <summary>
    /// 初始化动画数据。
    /// </summary>
    /// <param name="result">本轮的结果。</param>
    public void Initialize(TAckMsgEndRound result)
    {
        mRoundResult = result;
        // Animals are created only on the first call; later rounds reuse them and only hide the
        // special effects.
        if (mCharacters == null)
        {
            Vector3 angle = Vector3.zero;
            mCharacters = new Character[GameConstants.TOTAL_ANIMAL_COUNT];
            for (int i = 0; i < GameConstants.TOTAL_ANIMAL_COUNT; ++i)
            {
                AnimalType type = GameConstants.ANIMAL_ORDERS[i];
    
                // Prefabs are indexed by type - 1, so animal types start at 1.
                GameObject characterObject = (GameObject)GameObject.Instantiate(CharacterPrefabs[(int)type - 1]);
                mCharacters[i].Controller = characterObject.GetComponent<AnimalController>();
                mCharacters[i].Controller.EventReceiver = gameObject;
    
                characterObject.transform.parent = CharacterRoot;
                characterObject.transform.localPosition = Vector3.zero;
                angle.y = i * GameConstants.ANGLE_PER_ANIMAL;
                characterObject.transform.localEulerAngles = angle;
                
                mCharacters[i].Type = type;
            }
        }
        Special3Anim.SetActiveRecursively(false);
        Special4Anim.SetActiveRecursively(false);
        Special5Anim.SetActiveRecursively(false);
    }
    
    public void SetLastResult(int lightPointer, int animalPointer)
    {
        if (mCharacters != null)
        {
            lightPointer = lightPointer - 1;
            mPointerAngle.y = lightPointer * GameConstants.ANGLE_PER_ANIMAL;
            PointerRoot.localEulerAngles = mPointerAngle;
            
            // Turning the ring by the pointer angle minus the animal's slot angle puts that slot
            // under the light: if ANGLE_PER_ANIMAL were 15, light 3 and animal 5 give a pointer of
            // 30 and a ring of 30 - 60 = -30, which moves slot 5 from 60 to 30.
            float animalAngle = (animalPointer - 1) * GameConstants.ANGLE_PER_ANIMAL;
            mCharactersRootAngle.y = mPointerAngle.y - animalAngle;
            CharacterRoot.localEulerAngles = mCharactersRootAngle;

            // The next spin starts from these angles. Nothing is set if Initialize has not built
            // the animals.
            PointerSpeed.Initialize(mPointerAngle.y);
            AnimalSpeed.Initialize(mCharactersRootAngle.y);
        }
    }
    
    private void Awake()
    {
        // Result characters are created once and inactive, one per prefab; elsewhere they are
        // indexed by animal type - 1.
        mResultCharacters = new GameObject[ResultCharacterPrefabs.Length];
        for (int i = 0; i < mResultCharacters.Length; ++i)
        {
            GameObject resultCharacter = (GameObject)GameObject.Instantiate(ResultCharacterPrefabs[i]);
            AnimEventDispatcher dispatcher = resultCharacter.GetComponent<AnimEventDispatcher>();
            mResultCharacters[i] = resultCharacter;
            
            dispatcher.Target = gameObject;
            resultCharacter.transform.parent = ResultAnimRoot;
            resultCharacter.SetActiveRecursively(false);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // 处理Countdown.
        if(mCountdown.Enabled)
        {
            mCountdown.Update(Time.deltaTime);
        }
        mCenterLightCountdown.Update(Time.deltaTime);
        
        // 处理指示灯转动动画。
        if (mResultCount > 0)
        {
            PointerSpeed.Update(Time.deltaTime);
            mPointerAngle.y = PointerSpeed.CurrentAngle;

            // The state before Update is saved so that the stop is seen on exactly the frame the
            // ring arrives; the pointer's own stop is not watched.
            bool wasRunning = AnimalSpeed.IsRunning;
            AnimalSpeed.Update(Time.deltaTime);
            mCharactersRootAngle.y = AnimalSpeed.CurrentAngle;

            if(wasRunning && !AnimalSpeed.IsRunning)
            {
                AnimalController character = null;
                if (mRoundResult.Mode == RoundMode.NORMAL)
                {
                    Pointer.animation.Play();

                    character = mCharacters[mRoundResult.AnimalPosition[mRoundResult.AnimalCount - mResultCount] - 1].Controller;
                    character.PlayWinAnim(mRoundResult.Mode);
                    PlayCameraBeginAnimation();

                    AudioManager.Instance.PlayVoice(mRoundResult.Colors[mRoundResult.AnimalCount - mResultCount], mRoundResult.Animal[mRoundResult.AnimalCount - mResultCount]);
                }
                else if (mRoundResult.Mode == RoundMode.SPECIAL_3)
                {
                    // SPECIAL_3 stops the cycling countdown, shows only the winner's result
                    // character and turns it over Special3RotateTime. Here and in SPECIAL_4,
                    // character stays null when passed to ColorAnimator.
                    mCountdown.Stop();
                    int index = (int)mCharacters[mRoundResult.AnimalPosition[0] - 1].Type - 1;
                    for (int i = 0; i < mResultCharacters.Length; ++i)
                    {
                        mResultCharacters[i].SetActiveRecursively(i == index);
                    }
                    mCountdown.Restart(Special3RotateTime,
                        Special3_RotateAnimal,
                        Special3_RotateAnimalDone);
                    PlayCameraBeginAnimation();

                    AudioManager.Instance.PlayVoice(mRoundResult.Animal[mRoundResult.AnimalCount - mResultCount]);
                }
                else if (mRoundResult.Mode == RoundMode.SPECIAL_4)
                {
                    // SPECIAL_4 starts no animal win animation and shows the HUD result at once.
                    HUD.Instance.ShowResult(mRoundResult);
                    AudioManager.Instance.PlayVoice(mRoundResult.Colors[mRoundResult.AnimalCount - mResultCount]);
                }
                else
                {
                    character = mCharacters[mRoundResult.AnimalPosition[mRoundResult.AnimalCount - mResultCount] - 1].Controller;
                    character.PlayWinAnim(mRoundResult.Mode);
                    AudioManager.Instance.PlayVoice(mRoundResult.Colors[mRoundResult.AnimalCount - mResultCount], mRoundResult.Animal[mRoundResult.AnimalCount - mResultCount]);
                }

                // color animation.
                ColorAnimator.TweenTo(mRoundResult.Mode,
                    mRoundResult.Colors[mRoundResult.AnimalCount - mResultCount], character);
            }
            
            if (Pointer != null)
            {
                PointerRoot.localEulerAngles = mPointerAngle;
            }
            if (CharacterRoot != null)
            {
                CharacterRoot.localEulerAngles = mCharactersRootAngle;
            }
        }
    }
    
    private void ComputeAnimationTarget()
    {
        if (mResultCount > 0)
        {
            // The light's target is (LightPosition - 1) * ANGLE_PER_ANIMAL. The ring's target is
            // that minus the winner's slot angle, the same alignment as in SetLastResult.
            // RotationSpeed.Start then adds whole turns to each target.
            float pointerTarget = (mRoundResult.LightPosition[mRoundResult.AnimalCount - mResultCount] - 1) * GameConstants.ANGLE_PER_ANIMAL;

            PointerSpeed.Start(pointerTarget);

            AnimalSpeed.Start(pointerTarget
                - (mRoundResult.AnimalPosition[mRoundResult.AnimalCount - mResultCount] - 1) * GameConstants.ANGLE_PER_ANIMAL);
        }
    }
    
    private void On_AnimalWinAnimDone()
    {
        StartCoroutine(AnimalWinAnimDoneJob());
    }
    
    private IEnumerator AnimalWinAnimDoneJob()
    {
        // Waits one frame, so the count-down and the next spin happen in the frame after the
        // event.
        yield return 0;

        if(mRoundResult.Mode == RoundMode.SPECIAL_5)
        {
            // The index still uses mResultCount before the decrement, so the winner just shown
            // goes back to idle.
            mCharacters[mRoundResult.AnimalPosition[mRoundResult.AnimalCount - mResultCount] - 1].Controller.PlayIdleAnim();
        }

        --mResultCount;
        if(mResultCount > 0)
        {            
            ComputeAnimationTarget();

            if(mRoundResult.Mode == RoundMode.SPECIAL_5)
            {
                // Shows how many winners are done; with 4 winners and 1 left it selects UV set 3.
                Special5Counter.SetCurrentUV(mRoundResult.AnimalCount - mResultCount);
            }
        }
        else
        {        
            HUD.Instance.ShowResult(mRoundResult);
            PlayCameraEndAnimation();
        }
    }
    
    private void On_PointerAnimDone()
    {
        if(mRoundResult.Mode == RoundMode.SPECIAL_3)
        {
            // In SPECIAL_3, the end of the pointer animation starts cycling the result characters
            // every Special3Interval seconds.
            mCountdown.Restart(Special3Interval,
                Special3_Update);    
        }
    }
    
    private void Special3_Update()
    {
        // Shows one result character at a time, wrapping to 0, and restarts itself, so the cycle
        // runs until mCountdown is stopped or given another callback.
        ++mSpecial3Visible;
        if(mSpecial3Visible >= mResultCharacters.Length)
        {
            mSpecial3Visible = 0;
        }
        
        for (int i = 0; i < mResultCharacters.Length; ++i)
        {
            mResultCharacters[i].SetActiveRecursively(i == mSpecial3Visible);
        }
        
        mCountdown.Restart(Special3Interval,
                Special3_Update);
    }
    
    private void Special3_RotateAnimalDone()
    {
        int index = (int)mCharacters[mRoundResult.AnimalPosition[0] - 1].Type - 1;
        mResultCharacters[index].animation.Play("Win");
    }
    
    private void Special3_RotateAnimal()
    {
        // TimeLeft / MaxTime falls from 1 to 0, so y goes from 0 to 180 and turns the winner half
        // around.
        mAnimalAngle.y = Mathf.Lerp(180, 0, mCountdown.TimeLeft / mCountdown.MaxTime);
        int index = (int)mCharacters[mRoundResult.AnimalPosition[0] - 1].Type - 1;
        mResultCharacters[index].transform.localEulerAngles = mAnimalAngle;
    }
    
    #region CallBack
    
    private void StartDelayDone()
    {
        if(mRoundResult.Mode == RoundMode.SPECIAL_3)
        {
            Pointer.animation.Play();
            Special3Anim.SetActiveRecursively(true);
        }
    }

    private void PlayCameraBeginAnimation()
    {
        // Clip arrays are indexed by Mode - 1, one entry per mode starting at 1; a null entry
        // leaves the camera still.
        AnimationClip clip = CameraBeginAnimations[(int)mRoundResult.Mode - 1];
        if(clip != null)
        {
            CameraObject.animation.Play(clip.name);
        }
    }

    public void PlayCameraEndAnimation()
    {
        AnimationClip clip = CameraEndAnimations[(int)mRoundResult.Mode - 1];
        if (clip != null)
        {
            CameraObject.animation.Play(clip.name);
        }
    }
    
    #endregion
    
    #region Operation
    
    public void PrepareNextRound()
    {
        // Rewind, Sample and Stop put an animation back on its first frame and halt it there.
        Pointer.animation.Rewind();
        Pointer.animation.Sample();
        Pointer.animation.Stop();
        
        for (int i = 0; i < mCharacters.Length; ++i)
        {
            mCharacters[i].Controller.Reset();
        }
        
        Special3Anim.SetActiveRecursively(false);

        Special4Anim.animation.Rewind();
        Special4Anim.animation.Sample();
        Special4Anim.animation.Stop();
        Special4Anim.SetActiveRecursively(false);

        Special5Anim.animation.Rewind();
        Special5Anim.animation.Sample();
        Special5Anim.animation.Stop();
        Special5Anim.SetActiveRecursively(false);

        // The rotation is also cleared to undo the SPECIAL_3 half turn.
        mAnimalAngle.y = 0;
        for(int i = 0; i < mResultCharacters.Length ; ++i)
        {
            mResultCharacters[i].SetActiveRecursively(false);
            mResultCharacters[i].transform.localEulerAngles = mAnimalAngle;
        }
        
        ColorAnimator.Reset();
        
        mCenterLightIndex = 0;
        CenterLights.SetCurrentUV(mCenterLightIndex);
    }
    
    public void ShowResult()
    {
        AudioManager.Instance.PlayVoice(mRoundResult.Mode);

        // Must be set before ComputeAnimationTarget, which uses it to pick winner 0.
        mResultCount = mRoundResult.AnimalCount;
        ComputeAnimationTarget();
            
        // Other special awards.
        if(mRoundResult.Mode == RoundMode.SPECIAL_3)
        {
            mCountdown.Restart(Special3StartDelay,
                StartDelayDone);
            
            mAnimalAngle.y = 0;
            for(int i = 0; i < mResultCharacters.Length ; ++i)
            {
                mResultCharacters[i].transform.localEulerAngles = mAnimalAngle;
                mResultCharacters[i].animation.Play("Idle");
            }
        }
        else if(mRoundResult.Mode == RoundMode.SPECIAL_4)
        {
            Special4Anim.SetActiveRecursively(true);
            Special4Anim.animation.Play();
            
            Pointer.animation.Play();
        }
        else if(mRoundResult.Mode == RoundMode.SPECIAL_5)
        {
            Special5Anim.SetActiveRecursively(true);
            Special5Anim.animation.Play();
            
            Pointer.animation.Play();
            
            Special5Counter.SetCurrentUV(mRoundResult.AnimalCount - mResultCount);
        }

        // Lights advance every 0.3 seconds; UpdateCenterLight restarts itself, so only Disable
        // ends the cycle.
        mCenterLightCountdown.Restart(0.3f, UpdateCenterLight);
    }

    private void UpdateCenterLight()
    {
        ++mCenterLightIndex;

        if (mCenterLightIndex >= CenterLights.UVSets.Length)
        {
            mCenterLightIndex = 0;    
        }
        
        CenterLights.SetCurrentUV(mCenterLightIndex);

        mCenterLightCountdown.Restart(0.3f, UpdateCenterLight);
    }

    public void EnableRendering()
    {
        MainCamera.camera.enabled = true;
        UICamera.camera.enabled = true;
        UICamera.enabled = true;
    }

    public void Enable()
    {
        // Activating the whole hierarchy also turns on the effects and result characters, so they
        // are switched off again right after. mCharacters must already exist, because it is read
        // here without a null check.
        gameObject.SetActiveRecursively(true);

        Special3Anim.SetActiveRecursively(false);
        Special4Anim.SetActiveRecursively(false);
        Special5Anim.SetActiveRecursively(false);

        for (int i = 0; i < mResultCharacters.Length; ++i)
        {
            mResultCharacters[i].SetActiveRecursively(false);
        }

        for(int i = 0 ; i < mCharacters.Length ; ++i)
        {
            mCharacters[i].Controller.Reset();
        }

        Pointer.animation.Rewind();
        Pointer.animation.Sample();
        Pointer.animation.Stop();        

        // The first begin clip is played, rewound, sampled and stopped, which holds the camera on
        // that clip's first frame.
        AnimationClip clip = CameraBeginAnimations[0];
        if (clip != null)
        {
            CameraObject.animation.Play(clip.name);
            CameraObject.animation.Rewind();
            CameraObject.animation.Sample();
            CameraObject.animation.Stop();
        }
    }

    public void Disable()
    {
        // With the count at zero, Update stops moving the light and ring. Disable checks
        // mCharacters for null, so it can run before Initialize.
        mResultCount = 0;

        // Stop snaps each angle to its target and wraps it into range.
        PointerSpeed.Stop();
        AnimalSpeed.Stop();

        Pointer.animation.Stop();
        
        if(mCharacters != null)
        {
            for(int i = 0 ; i < mCharacters.Length ; ++i)
            {
                mCharacters[i].Controller.Reset();
            }
        }

        mCountdown.Stop();

        for(int i = 0 ; i < mResultCharacters.Length ; ++i)
        {
            mResultCharacters[i].SetActiveRecursively(false);
        }

        CameraObject.animation.Stop();

        mCenterLightCountdown.Stop();
    }

    #endregion
}
