using System.Collections.Generic;
using UnityEngine;

// 펫정보가 가진 개별 스킬 정보
[System.Serializable]
public class PetSkillInfo
{
    public ItemClipID id; // 스킬 이름
    public int curLevel; // 현재 레벨
    public int maxLevel; // 최대 레벨
}

// 펫 정보
[System.Serializable]
public class PetInfo
{
    public int id; // 펫 ID (인덱스)
    public int petID; // 펫 리소스 ID
    public string name; // 펫 이름
    public string summary; // 펫 설명
    public int price; //펫 구매가격
    public bool unlock;
    public List<PetSkillInfo> skillInfoList = null;

    public PetInfo()
    {
        skillInfoList = new List<PetSkillInfo>();
    }
}

public class PetLotteryReward
{
    public int id;
    public int rewardID;
    public int rewardFreeCount;
    public int rewardPayCount;
    public float freeWeight;
    public float payWeight;
}

public class PetController
{
    private static PetController instance = null;

    /// <summary>
    /// 펫 컨트롤러 인스턴스를 반환한다.
    /// </summary>
    public static PetController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PetController();
            }

            return instance;
        }
    }

    private float totalFreeWeight;
    private float totalPayWeight;

    private List<PetInfo> petInfoList; // 펫 정보 리스트
    private List<List<float>> petSkillInfoList; // 펫 스킬 정보 리스트
    private List<PetLotteryReward> petLotteryRewardList; // 펫 보상 리스트

    private Object[] petList; // 펫의 프리팹 리스트

    /// <summary>
    /// 생성자
    /// </summary>
    private PetController()
    {
        InitModelList();
        InitPetBaseData();
        InitPetSkillData();
        InitPetLotteryRewardData();
    }

    /// <summary>
    /// 모델 리소스를 모두 불러온다.
    /// </summary>
    private void InitModelList()
    {
        // 펫 프리팹
        petList = Resources.LoadAll("Pet");
    }

    /// <summary>
    /// 펫 모델 리스트를 반환한다.
    /// </summary>
    public Object[] GetAllPetModels()
    {
        return petList;
    }

    /// <summary>
    /// 해당 레벨의 펫 스킬 정보를 반환한다.
    /// </summary>
    /// <param name="level">레벨</param>
    /// <returns>해당 레벨의 펫 스킬 정보</returns>
    public List<float> GetPetSkillInfo(int level)
    {
        return petSkillInfoList[level];
    }

    /// <summary>
    /// 해당 레벨의 펫 스킬 가격을 반환한다.
    /// </summary>
    /// <param name="level">레벨</param>
    /// <returns>해당 레벨의 펫 스킬 가격</returns>
    public int GetPetSkillPrice(int level)
    {
        List<float> info = petSkillInfoList[level];
        return (int)info[info.Count - 1];
    }

    /// <summary>
    /// 펫의 기본 정보를 반환한다.
    /// </summary>
    /// <param name="id">펫의 고유 기본 ID</param>
    /// <returns>펫의 기본 정보</returns>
    public PetInfo GetPetInfo(int id)
    {
        return petInfoList[id];
    }

    /// <summary>
    /// 복권에 당첨된 보상을 반환한다.
    /// </summary>
    /// <param name="isFree">무료 추첨 여부</param>
    /// <returns>당첨된 보상</returns>
    public Reward GetLotteryReward(bool isFree)
    {
        PetLotteryReward lotteryReward = null;

        if (isFree)
            lotteryReward = GetFreeLotteryReward();
        else
            lotteryReward = GetPayLotteryReward();

        Reward reward = new Reward();
        reward.id = lotteryReward.rewardID;
        reward.count = isFree ? lotteryReward.rewardFreeCount : lotteryReward.rewardPayCount;

        return reward;
    }

    private PetLotteryReward GetFreeLotteryReward()
    {
        float rate = totalFreeWeight * Random.value; // 0~totalWeight 미만의 값이 랜덤으로 리턴
        float tempWeight = 0;

        for (int i = 0; i < petLotteryRewardList.Count; i++)
        {
            tempWeight += petLotteryRewardList[i].freeWeight;
            if (tempWeight > rate) return petLotteryRewardList[i];
        }
        return petLotteryRewardList.FindLast(x => { return x.freeWeight != 0; });
    }

    private PetLotteryReward GetPayLotteryReward()
    {
        float rate = totalPayWeight * Random.value; // 0~totalWeight 미만의 값이 랜덤으로 리턴
        float tempWeight = 0;

        for (int i = 0; i < petLotteryRewardList.Count; i++)
        {
            tempWeight += petLotteryRewardList[i].payWeight;
            if (tempWeight > rate) return petLotteryRewardList[i];
        }
        return petLotteryRewardList.FindLast(x => { return x.payWeight != 0; });
    }

    /// <summary>
    /// 보유하고 있는 펫 데이터를 초기화한다.
    /// </summary>
    /// <param name="curInfoList">보유 펫 정보 리스트</param>
    public void InitPetData(List<CurPetInfo> curInfoList)
    {
        InitPetBaseData();
        if (curInfoList == null) return;

        for(int i=0;i<curInfoList.Count; i++)
        {
            PetInfo petInfo = petInfoList.Find(x => { return x.id == curInfoList[i].id; });
            petInfo.unlock = true;
            for (int j = 0; j < petInfo.skillInfoList.Count; j++)
            {
                int index = (int)petInfo.skillInfoList[j].id;
                petInfo.skillInfoList[j].curLevel = Mathf.Max(petInfo.skillInfoList[j].curLevel, curInfoList[i].curSkillLevelList[index]);
            }
        }
    }

    /// <summary>
    /// 펫 기본 데이터를 초기화한다.
    /// </summary>
    private void InitPetBaseData()
    {
        petInfoList = new List<PetInfo>();

        // 펫 기본 정보 로드
        TextAsset txt = Resources.Load("Data/PetInfo", typeof(TextAsset)) as TextAsset;
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }

        char[] lineBreaks = { '\r', '\n' };
        string[] lines = txt.text.Split(lineBreaks, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split(',');

            PetInfo info = new PetInfo();
            info.id = int.Parse(cells[0]);
            info.petID = int.Parse(cells[1]);
            info.name = cells[2];
            info.summary = cells[3];
            info.price = int.Parse(cells[4]);

            for (int j = 5; j < cells.Length; j += 3)
            {
                int skillID = int.Parse(cells[j]);
                if (skillID < 0)
                    continue;

                PetSkillInfo skillInfo = new PetSkillInfo();
                skillInfo.id = (ItemClipID)skillID;
                skillInfo.curLevel = int.Parse(cells[j + 1]);
                skillInfo.maxLevel = int.Parse(cells[j + 2]);

                info.skillInfoList.Add(skillInfo);
            }

            petInfoList.Add(info);
        }
    }

    /// <summary>
    /// 펫 스킬 데이터를 초기화한다.
    /// </summary>
    private void InitPetSkillData()
    {
        petSkillInfoList = new List<List<float>>();

        // 펫 스킬 정보 로드
        TextAsset txt = Resources.Load("Data/PetSkillInfo", typeof(TextAsset)) as TextAsset;
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }

        char[] lineBreaks = { '\r', '\n' };
        string[] lines = txt.text.Split(lineBreaks, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split(',');

            List<float> level = new List<float>();
            level.Add(int.Parse(cells[1]));
            level.Add(int.Parse(cells[2]));
            level.Add(int.Parse(cells[3]));
            level.Add(int.Parse(cells[4]));
            level.Add(int.Parse(cells[5]));
            level.Add(int.Parse(cells[6]));

            petSkillInfoList.Add(level);
        }
    }

    /// <summary>
    /// 펫 보상 데이터를 초기화한다.
    /// </summary>
    private void InitPetLotteryRewardData()
    {
        petLotteryRewardList = new List<PetLotteryReward>();

        // 펫 추첨 보상 정보 로드
        TextAsset txt = Resources.Load("Data/PetLotteryRewardInfo", typeof(TextAsset)) as TextAsset;
        if (txt == null)
        {
            MyDebug.LogYellow("Load File Error!");
            return;
        }

        char[] lineBreaks = { '\r', '\n' };
        string[] lines = txt.text.Split(lineBreaks, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split(',');

            PetLotteryReward reward = new PetLotteryReward();
            reward.id = int.Parse(cells[0]);
            reward.rewardID = int.Parse(cells[1]);
            reward.rewardFreeCount = int.Parse(cells[2]);
            reward.rewardPayCount = int.Parse(cells[3]);
            reward.freeWeight = float.Parse(cells[4]);
            reward.payWeight = float.Parse(cells[5]);

            petLotteryRewardList.Add(reward);
        }

        for (int i = 0; i < petLotteryRewardList.Count; i++)
        {
            totalFreeWeight += petLotteryRewardList[i].freeWeight;
            totalPayWeight += petLotteryRewardList[i].payWeight;
        }
    }

    /// <summary>
    /// 오늘 무료 추첨 보상을 받았는지 여부
    /// </summary>    
    public bool IsFreeLotteryRewardReceived
    {
        get
        {
            if (CheckDate("IsFreeLotteryRewardReceived"))
                return PlayerPrefs.GetInt("IsFreeLotteryRewardReceived", 0) > 0;
            else
            {
                PlayerPrefs.SetInt("IsFreeLotteryRewardReceived", 0);
                return false;
            }
        }

        set
        {
            if (!value)
                return;

            PlayerPrefs.SetInt("IsFreeLotteryRewardReceived", 1);
        }
    }

    bool CheckDate(string name)
    {
        string date = GameManager.Instance.GetTime(false).ToString("yyyyMMdd");
        if (date.Equals(PlayerPrefs.GetString("CheckDate_" + name + GameManager.Instance.UserID, string.Empty)))
            return true;

        PlayerPrefs.SetString("CheckDate_" + name + GameManager.Instance.UserID, date);
        return false;
    }
}
