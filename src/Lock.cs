/*
 * Mirrors a combination lock's digits in an integer flag held by FlagManager. Start left-pads the
 * stored value with zeros to the digit count and splits it into numbers, so 42 with four digits
 * becomes 0,0,4,2. SetNumber changes one digit and writes the digits back as an integer (0042 is
 * stored as 42, hence the padding). It then starts the success cut scene when the digit string
 * equals answer, or else the failure scene if one is named.
 */
using UnityEngine;

public class Lock : MonoBehaviour
{
    public CutScene cutScene;
    public string cutSceneName;
    public string answer;
    public int[] numbers;
    public string flag;
    public string failedCutSceneName = string.Empty;

    void Start()
    {
        string str = SingletonMonoBehaviour<FlagManager>.Instance.flags[flag].ToString();
        while (str.Length < numbers.Length)
        {
            str = "0" + str;
        }

        for (int i = 0; i < str.Length; i++)
        {
            numbers[i] = int.Parse(str[i].ToString());
        }

        str = string.Empty;
        for (int i = 0; i < numbers.Length; i++)
        {
            str += numbers[i];
        }
    }

    public void SetNumber (int th, int num)
    {
        numbers[th] = num;
        string str = string.Empty;
        for (int i = 0; i < numbers.Length; i++)
        {
            str += numbers[i];
        }
        SingletonMonoBehaviour<FlagManager>.Instance.flags[flag] = int.Parse(str);

        string value = string.Empty;
        foreach (int number in numbers)
        {
            value += number.ToString();
        }
        if (value == answer)
        {
            cutScene.SetStart(cutSceneName);
        }
        else if (failedCutSceneName != string.Empty)
        {
            cutScene.SetStart(failedCutSceneName);
        }
    }
}
