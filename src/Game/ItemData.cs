using System;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;

namespace Moe_Dun.Game
{
    /// <summary>
    /// アイテム情報を読み込み管理
    /// </summary>
    sealed class ItemData
    {
        /// <summary>
        /// Filled once when the type is first used. Any read or parse error here surfaces as a
        /// TypeInitializationException.
        /// </summary>
        internal static readonly System.Collections.ObjectModel.ReadOnlyCollection<ItemData> Array = LoadData();

        
        /// <summary>
        /// 一度に読み込み、登録するアイテム数
        /// </summary>
        const int maxLength = 45;
        /// <summary>
        /// DLLに埋め込まれたファイルのリソース名
        /// </summary>
        const string fileName = "Moe_Dun.Game.内部リソース.アイテムデータ.csv";

        #region ファイル中のアイテム属性の文字列
        #region 「武器」
        /// <summary>
        /// ファイル中の武器属性を表す名前
        /// </summary>
        const string weaponTag = "武器";
        #endregion

        #region 「装飾品」
        /// <summary>
        /// ファイル中の装飾品属性を表す名前
        /// </summary>
        const string ringTag = "装飾品";
        #endregion

        #region 「本」
        /// <summary>
        /// ファイル中の本属性を表す名前
        /// </summary>
        const string bookTag = "本";
        #endregion

        #region 「杖」
        /// <summary>
        /// ファイル中の杖属性を表す名前
        /// </summary>
        const string stickTag = "杖";
        #endregion

        #region 「消耗品」
        /// <summary>
        /// ファイル中の消耗品属性を表す名前
        /// </summary>
        const string useItemTag = "消耗品";
        #endregion
        #endregion


        #region プロパティ
        #region Id
        /// <summary>
        /// アイテムの Id
        /// </summary>
        internal int ID { get; private set; }
        #endregion

        #region 属性
        /// <summary>
        /// 属性
        /// </summary>
        internal ItemType Type { get; private set; }
        #endregion

        #region 名前
        private string name;
        /// <summary>
        /// 名前
        /// </summary>
        internal string Name
        {
            get { return name; }
            private set { name = value; }
        }
        #endregion

        #region 説明
        /// <summary>
        /// 説明
        /// </summary>
        internal string Message { get; private set; }
        #endregion
        #endregion

        /// <summary>
        /// Private, so instances come only from LoadData.
        /// </summary>
        private ItemData()
        {
        }

        #region Enum
        /// <summary>
        /// Has 45 members, the same count as maxLength.
        /// </summary>
        internal enum ItemName
        {
            #region 剣
            /// <summary>
            /// 剣
            /// </summary>
            Sword,
            #endregion

            #region 指輪
            /// <summary>
            /// 指輪
            /// </summary>
            NormalRing,

            /// <summary>
            /// 毒防御の指輪
            /// </summary>
            PoisionGuardRing,

            /// <summary>
            /// 眠り防御の指輪
            /// </summary>
            SleepGuardRing,

            /// <summary>
            /// 混乱防御の指輪
            /// </summary>
            ConfusionGuardRing,

            /// <summary>
            /// 麻痺防御の指輪
            /// </summary>
            ParalysisGuardRing,

            /// <summary>
            /// 命中防御の指輪
            /// </summary>
            MissGuardRing,

            /// <summary>
            /// 状態異常防御の指輪
            /// </summary>
            AbnormalGuardRing,

            /// <summary>
            /// 力アップの指輪
            /// </summary>
            PowerUpRing0,

            /// <summary>
            /// 力アップの指輪Ⅱ
            /// </summary>
            PowerUpRing1,

            /// <summary>
            /// 盗み防御の指輪
            /// </summary>
            StealGuardRing,

            /// <summary>
            /// 魔法防御の指輪
            /// </summary>
            MagicGuardRing,
            #endregion

            #region 本
            /// <summary>
            /// 通常の本
            /// </summary>
            NormalBook,

            /// <summary>
            /// 眠りの本
            /// </summary>
            SleepBook,

            /// <summary>
            /// 混乱の本
            /// </summary>
            ConfusionBook,

            /// <summary>
            /// 技忘れの本
            /// </summary>
            SkillForgetBook,

            /// <summary>
            /// 麻痺の本
            /// </summary>
            ParalysisBook,
            #endregion

            #region 杖
            /// <summary>
            /// 通常の杖
            /// </summary>
            NormalStick,
            
            /// <summary>
            /// 眠りの杖
            /// </summary>
            SleepStick,

            /// <summary>
            /// 混乱の杖
            /// </summary>
            ConfusionStick,

            /// <summary>
            /// 技忘れの杖
            /// </summary>
            SkillForgetStick,

            /// <summary>
            /// 麻痺の杖
            /// </summary>
            ParalysisStick,

            /// <summary>
            /// 命中の杖
            /// </summary>
            MissStick,

            /// <summary>
            /// 消える杖
            /// </summary>
            DeleteStick,
            #endregion

            #region 草
            /// <summary>
            /// 通常の草
            /// </summary>
            NormalGrass,

            /// <summary>
            /// 回復の草
            /// </summary>
            HealGrass0,

            /// <summary>
            /// 回復強の草
            /// </summary>
            HealGrass1,

            /// <summary>
            /// 回復特の草
            /// </summary>
            HealGrass2,

            /// <summary>
            /// 回復弱の草
            /// </summary>
            HealGrass3,

            /// <summary>
            /// HPアップの草
            /// </summary>
            HpUpGrass,

            /// <summary>
            /// 力アップの草
            /// </summary>
            PowerUpGrass,

            /// <summary>
            /// 毒の草
            /// </summary>
            PoisonGrass,

            /// <summary>
            /// 眠りの草
            /// </summary>
            SleepGrass,

            /// <summary>
            /// 混乱の草
            /// </summary>
            ConfusionGrass,


            /// <summary>
            /// 命中の草
            /// </summary>
            MissGrass,

            /// <summary>
            /// 麻痺の草
            /// </summary>
            ParalysisGrass,

            /// <summary>
            /// 技忘れの草
            /// </summary>
            SkillForgetGrass,

            /// <summary>
            /// 毒治しの草
            /// </summary>
            CurePoisonGrass,

            /// <summary>
            /// 混乱治しの草
            /// </summary>
            CureConfusionGrass,


            /// <summary>
            /// 眠り防止の草
            /// </summary>
            SleepGuardGrass,

            /// <summary>
            /// 麻痺防止の草
            /// </summary>
            ParalysisGuardGrass,

            /// <summary>
            /// 命中回復草
            /// </summary>
            CureMissGrass,
            #endregion

            #region 非装備型アイテム
            /// <summary>
            /// 祈りの草
            /// </summary>
            HypericumErectum,

            /// <summary>
            /// パンナコッタ
            /// </summary>
            Pannacotta,

            /// <summary>
            /// +10剣
            /// </summary>
            SwordPlusNumberUpItem,
            #endregion
        }
        #endregion

        /// <summary>
        /// アイテムの属性
        /// </summary>
        internal enum ItemType
        {
            /// <summary>
            /// 未定義エラー
            /// </summary>
            Not,

            /// <summary>
            /// 武器
            /// </summary>
            Weapon,

            /// <summary>
            /// 装飾品
            /// </summary>
            Ring,

            /// <summary>
            /// 本
            /// </summary>
            Book,

            /// <summary>
            /// 杖
            /// </summary>
            Stick,

            /// <summary>
            /// 消耗品
            /// </summary>
            UseItem,
        }

        #region 読み込み
        /// <summary>
        /// アイテムデータを読み込み、登録アイテムの配列を返す
        /// </summary>
        internal static ReadOnlyCollection<ItemData> LoadData()
        {
            // Holds exactly maxLength items. The resource needs a header line plus at least 45
            // data rows. Any rows after the 45th are never read.
            ItemData[] array = new ItemData[maxLength];

            // The name must match the embedded resource exactly. If it doesn't,
            // GetManifestResourceStream returns null and the StreamReader constructor throws
            // ArgumentNullException.
            using (Stream stream = typeof(Program).Assembly.GetManifestResourceStream(fileName))
            using (StreamReader sr = new StreamReader(stream, Encoding.Default))
            {
                //先頭行の読み飛ばし
                sr.ReadLine();

                // Reads the rows in file order, so slot i holds the i-th data row after the
                // header.
                for (int i = 0; i < maxLength; i++)
                {
                    // Each row has the columns ID, type tag, name and message. The tags are
                    // compared as exact strings, so the resource must be stored in the encoding
                    // Encoding.Default reads, or no tag will match.
                    ItemData item = new ItemData();
                    // If a row is missing, ReadLine returns null and this line throws
                    // NullReferenceException. A row with fewer than four fields throws
                    // IndexOutOfRangeException. A comma inside a message splits it, and only the
                    // text before that comma is kept.
                    string[] tmp = sr.ReadLine().Split(',');
                    //Id
                    item.ID = int.Parse(tmp[0]);
                    //属性

                    switch (tmp[1])
                    {
                        //武器
                        case weaponTag: item.Type = ItemType.Weapon; break;
                        //装飾品
                        case ringTag: item.Type = ItemType.Ring; break;
                        //本
                        case bookTag: item.Type = ItemType.Book; break;
                        //杖
                        case stickTag: item.Type = ItemType.Stick; break;
                        //消耗品
                        case useItemTag: item.Type = ItemType.UseItem; break;
                    }
                    //名前
                    item.Name = tmp[2];
                    //メッセージ
                    item.Message = tmp[3];

                    // The ID comes from the file and is never checked against i, so the slot
                    // position and ID are independent. A tag that matches no case leaves Type at
                    // its default, ItemType.Not.
                    array[i] = item;
                }


            }
            // The wrapper exposes the array read-only, but the ItemData objects inside can still
            // be changed by code in this class.
            return new ReadOnlyCollection<ItemData>(array);
        }

        #endregion
    }
}
