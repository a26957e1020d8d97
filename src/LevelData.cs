/*
 * Reads a level from a text resource into a tile grid, a list of collection targets, a move count
 * and boss health, then tracks progress while the level is played. LoadLevel fills in the layout,
 * and Restart must run after it: loading leaves remainMoves and currentBossHp at zero, and Restart
 * copies totalMove and bossHp into them. CollectTile and HitBoss then change that state, and
 * isLevelComplted and isBoosDeath read it. LevelDataTile2 holds one cell and LeveDataRequireTile2
 * holds one target.
 */
using UnityEngine;
using System.Collections.Generic;
using ixroRex;

public class LevelDataTile2
{
    public int row;
    public int col;
    public EnumManager.EmotionType tileType;
}

public class LeveDataRequireTile2
{
    public EnumManager.EmotionType tile;
    public int require;
    public int collectedTile;
    /// <summary>
    /// This is require minus collectedTile; CollectTile caps collectedTile at require, so on that
    /// path it never drops below zero.
    /// </summary>
    public int remain
    {
        get
        {
            return require - collectedTile;
        }
    }
}


public class LevelData2
{
    public int totalMove;
    public int bossHp;
    public int level;
    public int currentBossHp;
    public int remainMoves;
    public bool isBossLevel;
    /// <summary>
    /// LoadLevel replaces these defaults with the first line of the level file.
    /// </summary>
    public int totalRow = 9;
    public int totalCol = 8;
    public List<EnumManager.EmotionType> validTile = new List<EnumManager.EmotionType>();
    public List<LeveDataRequireTile2> requireTile = new List<LeveDataRequireTile2>();
    /// <summary>
    /// Indexed as lstTile[row][col]; after LoadLevel every cell exists, and unlisted cells keep
    /// LD_Random_Tile.
    /// </summary>
    public List<List<LevelDataTile2>> lstTile = new List<List<LevelDataTile2>>();
    public EnumManager.GamePlayType gamePlayType = EnumManager.GamePlayType.Type03;

    public void LoadLevel(string levelName)
    {
        string path = "Levels/LevelDefination";
        // Names that start with an underscore are read from the Template folder and all others
        // from LevelDefination; for example, level 3 resolves to Levels/LevelDefination/3.
        if (levelName.StartsWith("_"))
        {
            path = "Levels/Template";
        }

        var filePath = path + "/" + levelName;
        Debug.Log("filePath:" + filePath);
        TextAsset txt = (TextAsset)Resources.Load(filePath);
        // Splits only on '\n'; the file needs at least five lines: size and moves, usable tiles,
        // targets, mechanics and boss health.
        string[] lines = txt.text.Split('\n');

        int lineTotalMove = 0;
        int lineAvailtable = 1;
        int lineRequire = 2;
        int lineMechanic = 3;
        int lineBossHP = 4;
        // The first line is rows_cols_moves, so "9_8_25" gives 9 rows, 8 columns and 25 moves.
        string[] sInfo = lines[lineTotalMove].Split('_');
        this.totalRow = int.Parse(sInfo[0]);
        this.totalCol = int.Parse(sInfo[1]);
        this.totalMove = int.Parse(sInfo[2]);
        string[] sAvailtable;
        sAvailtable = lines[lineAvailtable].Split('_');
        this.validTile = new List<EnumManager.EmotionType>();
        // Each underscore-separated number on the second line is cast to an EmotionType, so
        // "1_2_3" gives three usable tile types.
        for (int i = 0; i < sAvailtable.Length; i++)
        {
            this.validTile.Add((EnumManager.EmotionType)int.Parse(sAvailtable[i]));
        }
        string[] sRequireTile;
        try
        {
            // The third line holds type-count pairs: "1-10_2-5" asks for 10 of type 1 and 5 of
            // type 2. Any format or parse failure is rethrown with the raw line and the level
            // name.
            sRequireTile = lines[lineRequire].Split('_');
            this.requireTile = new List<LeveDataRequireTile2>();
            for (int i = 0; i < sRequireTile.Length; i++)
            {
                var arDT = sRequireTile[i].Split('-');
                LeveDataRequireTile2 rt = new LeveDataRequireTile2();
                rt.tile = (EnumManager.EmotionType)int.Parse(arDT[0]);
                rt.require = int.Parse(arDT[1]);
                this.requireTile.Add(rt);
            }
        }
        catch (System.Exception ex)
        {
            throw new System.Exception("err [requireTile:" + lines[lineRequire] + "] [levelName:" + levelName + "] => " + ex.ToString());
        }



        //tao ma tran 
        this.lstTile = new List<List<LevelDataTile2>>();
        // The full grid is built first, so the mechanics line only has to list the cells that
        // differ from the random default.
        for (int row = 0; row < this.totalRow; row++)
        {
            var lstInCol = new List<LevelDataTile2>();
            for (int col = 0; col < this.totalCol; col++)
            {
                LevelDataTile2 dataTile = new LevelDataTile2();
                dataTile.row = row;
                dataTile.col = col;
                dataTile.tileType = EnumManager.EmotionType.LD_Random_Tile;
                lstInCol.Add(dataTile);
            }
            this.lstTile.Add(lstInCol);
        }

        string[] sMechanicTile = lines[lineMechanic].Split('_');
        // An empty line would split into one empty entry that int.Parse rejects, so it is replaced
        // by no entries.
        if (lines[lineMechanic] == string.Empty)
        {
            sMechanicTile = new string[0];
        }
        for (int i = 0; i < sMechanicTile.Length; i++)
        {
            // Each entry is row-col-type, so "0-3-7" puts type 7 at row 0, column 3; parse errors
            // here are not caught.
            var arDT = sMechanicTile[i].Split('-');
            int row = int.Parse(arDT[0]);
            int col = int.Parse(arDT[1]);
            EnumManager.EmotionType type = (EnumManager.EmotionType)int.Parse(arDT[2]);
            // A position outside the grid throws from the list indexer, and that entry is skipped.
            try
            {
                this.lstTile[row][col].tileType = type;
            }
            catch
            {
                continue;
            }
        }
        // The fifth line is the boss health; any value above zero makes this a boss level.
        bossHp = int.Parse(lines[lineBossHP]);
        this.isBossLevel = bossHp > 0;
    }

    /// <summary>
    /// Copies the targets into new RequireTile objects with collection set to zero, leaving this
    /// object's own counts untouched.
    /// </summary>
    public List<RequireTile> ToRequireTile()
    {
        var reqTile = new List<RequireTile>();
        for (int i = 0; i < this.requireTile.Count; i++)
        {
            var requireTile = new RequireTile();
            requireTile.collectedTile = 0;
            requireTile.requireTile = this.requireTile[i].require;
            requireTile.tileType = this.requireTile[i].tile;
            reqTile.Add(requireTile);
        }
        return reqTile;
    }

    /// <summary>
    /// Resets play state from the loaded totals; this is needed before each attempt because the
    /// same instance may be reused.
    /// </summary>
    public void Restart()
    {
        this.currentBossHp = this.bossHp;
        this.remainMoves = this.totalMove;
        for (int i = 0; i < this.requireTile.Count; i++)
        {
            this.requireTile[i].collectedTile = 0;
        }
    }

    /// <summary>
    /// Linear search that returns the first target of the given type, or null when the level does
    /// not ask for that type.
    /// </summary>
    public LeveDataRequireTile2 GetRequireTile(EnumManager.EmotionType type)
    {
        for (int i = 0; i < this.requireTile.Count; i++)
        {
            if (this.requireTile[i].tile == type)
            {
                return this.requireTile[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds to the matching target and clamps at require: with require 10 and 8 collected, adding 5
    /// gives 10, not 13.
    /// </summary>
    public void CollectTile(EnumManager.EmotionType type, int number)
    {
        var rTile = this.GetRequireTile(type);
        rTile.collectedTile += number;
        if (rTile.collectedTile > rTile.require)
        {
            rTile.collectedTile = rTile.require;
        }
    }

    /// <summary>
    /// Health is clamped at zero, so a boss with 3 health hit for 5 ends at 0.
    /// </summary>
    public void HitBoss(int dam)
    {
        this.currentBossHp -= dam;
        if (currentBossHp < 0)
        {
            currentBossHp = 0;
        }
    }

    /// <summary>
    /// True at zero health, which includes a level whose bossHp is 0 once Restart has run.
    /// </summary>
    public bool isBoosDeath
    {
        get
        {
            return currentBossHp < 1;
        }
    }

    /// <summary>
    /// True only when no target has anything remaining; a level with no targets counts as complete.
    /// </summary>
    public bool isLevelComplted
    {
        get
        {
            for (int i = 0; i < this.requireTile.Count; i++)
            {
                if (this.requireTile[i].remain > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
