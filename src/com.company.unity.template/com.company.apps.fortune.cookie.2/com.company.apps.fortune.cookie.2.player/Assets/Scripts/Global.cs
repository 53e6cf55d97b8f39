/*
 * Keeps the session's player state in one static Player instance reached through Global.Player.
 * Because it is static rather than a scene object, it outlives scene loads. Player stores credit,
 * UID, auth token and pending winning behind plain getters and setters. Data and LogData are
 * serializable shapes that JsonUtility turns into request bodies.
 */
using UnityEngine;

public class Player
{
    private long credit;
    private string UID;
    private string token;
    /// <summary>
    /// Set from the game server's reply in Scratch001Net and added to credit by the canvas scripts;
    /// 0 is read as a loss.
    /// </summary>
    private int winning;

    public long GetCredit()
    {
        return credit;
    }

    public void SetCredit(long crt)
    {
        this.credit = crt;
    }

    public string GetUID()
    {
        return UID;
    }

    public void SetUID(string uid)
    {
        this.UID = uid;
    }

    public string GetToken()
    {
        return token;
    }

    public void SetToken(string tkn)
    {
        this.token = tkn;
    }

    public int GetWinning()
    {
        return winning;
    }

    public void SetWinning(int Winning)
    {
        this.winning = Winning;
    }
}

public class Global
{
    private static Player player = new Player();

    public static Player Player
    {
        get
        {
            return player;
        }
        set
        {
            player = value;
        }
    }
}

[System.Serializable]
public class Data
{
    public string uid;
    public string lottery_type;
}

[System.Serializable]
public class LogData
{
    public string uid;
    public string credit;
    public string action;
}
