/*
 * Extends the unit animator for a model whose child Animator has a base layer and a second layer.
 * Awake builds each hash table twice: once for the base layer, and once under the enum value plus
 * 100 for names prefixed for the second layer. Every query and setter first picks the active layer
 * with GetHighWeightLayer, turns layer 1 into the +100 offset through GetWeight, and then looks up
 * the hash under that shifted key.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
public class AnimatorRobotCar : AnimatorUnit
{
    //-------------------------------------------------------------------------------
    private const int WeightSecond = 100;

    //-------------------------------------------------------------------------------
    private void Awake()
    {
        // Takes the first Animator found on this object or any of its children.
        this.animator = GetComponentInChildren<Animator>();
        if (null == this.animator)
        {
            // 캐릭터 - 하부에 애니메이터 필요
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 파라미터 해시
        this.animationParameters.Clear();
        foreach (int index in System.Enum.GetValues(typeof(Parameter)))
        {
            this.animationParameters.Add((Parameter)index,
                Animator.StringToHash(((Parameter)index).ToString())
                );
            // For example, Parameter.Attack (2) maps to the hash of "Attack" under key 2 and to
            // the hash of "SecondLayerAttack" under key 102.
            this.animationParameters.Add((Parameter)((int)index + AnimatorRobotCar.WeightSecond),
                Animator.StringToHash("SecondLayer" + ((Parameter)index).ToString())
                );
        }

        // 상태 해시
        this.animationStates.Clear();
        foreach (int index in System.Enum.GetValues(typeof(State)))
        {
            this.animationStates.Add((State)index,
                Animator.StringToHash("Base Layer." + ((State)index).ToString())
                );
            // State hashes use full paths, such as "Base Layer.Move" under key 1 and "Second
            // Layer.Move" under key 101, so they match fullPathHash in IsAnimation.
            this.animationStates.Add((State)((int)index + AnimatorRobotCar.WeightSecond),
                Animator.StringToHash("Second Layer." + ((State)index).ToString())
                );
        }
    }

    //-------------------------------------------------------------------------------
    public override bool IsAnimation(State theState)
    {
        int weight = this.GetWeight();
        // Returns false when the shifted key is absent; otherwise it returns true only if the
        // current state on the chosen layer has the stored full-path hash.
        if (false == this.animationStates.ContainsKey((State)((int)theState + weight))) return false;

        int layer = this.GetHighWeightLayer();
        if (this.animator.GetCurrentAnimatorStateInfo(layer).fullPathHash ==
            this.animationStates[(State)((int)theState + weight)]
            ) return true;

        // 실패
        return false;
    }

    //-------------------------------------------------------------------------------
    private int GetWeight()
    {
        int layer = this.GetHighWeightLayer();
        // Only layer 1 selects the second-layer keys; layer 0 and every layer from 2 up use the
        // base keys.
        if (1 == layer)
        {
            return AnimatorRobotCar.WeightSecond;
        }
        return 0;
    }

    //-------------------------------------------------------------------------------
    public override float GetCurrentNormalizedTime()
    {
        int layer = this.GetHighWeightLayer();
        // Reads the state currently playing on the chosen layer; Unity's normalizedTime passes 1
        // once a looping state starts to repeat.
        return this.animator.GetCurrentAnimatorStateInfo(layer).normalizedTime;
    }

    //-------------------------------------------------------------------------------
    public int GetHighWeightLayer()
    {
        // 레이어가 한개일 경우는 계산하지 않는다.
        if (1 == this.animator.layerCount) return 0;

        // 비교 작업
        int layer = 0;
        // Returns the first layer whose weight is greater than the weight of the layer before it,
        // or 0 if there is none: weights 1, 0 give 0; weights 0, 1 give 1; weights 0.2, 0.5, 0.9
        // give 1, because the scan stops at the first rise.
        for (int index = 0; index < this.animator.layerCount - 1; ++index)
        {
            if (this.animator.GetLayerWeight(index) <
                this.animator.GetLayerWeight(index + 1)
                )
            {
                layer = index + 1;
                break;
            }
        }

        return layer;
    }

    //-------------------------------------------------------------------------------
    public override void SetAnimation(Parameter theParameter, bool action)
    {
        int weight = this.GetWeight();
        if (false == this.animationParameters.ContainsKey((Parameter)((int)theParameter + weight))) return;

        // Sets the bool parameter for the active layer; a shifted key that is not in the table
        // does nothing.
        this.animator.SetBool(this.animationParameters[(Parameter)((int)theParameter + weight)], action);
    }

    //-------------------------------------------------------------------------------
    public override void SetAnimation(Parameter theParameter)
    {
        int weight = this.GetWeight();
        if (false == this.animationParameters.ContainsKey((Parameter)((int)theParameter + weight))) return;

        this.animator.SetTrigger(this.animationParameters[(Parameter)((int)theParameter + weight)]);
    }
    //-------------------------------------------------------------------------------
    public override void PlayAnimation(State theState)
    {
        int weight = this.GetWeight();
        if (false == this.animationStates.ContainsKey((State)((int)theState + weight))) return;

        // Only the key check uses the offset; the state itself is played by its plain name on the
        // chosen layer, starting from time 0.
        this.animator.Play(
            theState.ToString(),
            this.GetHighWeightLayer(),
            0f
            );
    }
}
