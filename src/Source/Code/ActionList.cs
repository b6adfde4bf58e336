/*
 * Runs a turn-based dungeon screen by wiring each button on a DungeonScene, plus selection in its
 * item list, to a handler that reads and changes the static player, enemy-slot and item state,
 * writes the outcome to the message board and redraws. Most player actions that use a turn finish
 * in PlayerTurnEnd; if any enemy slot is filled, that call disables the scene and starts a
 * half-second timer. Each tick lets one enemy slot act through the pattern selector for its ID
 * range, and a final tick hands control back. While a stop, sleep or paralysis status lasts, the
 * timer keeps stepping the player through lost turns. DisplayUpdate resets the whole game through
 * GameReset when HP or the turn limit runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Moe_Dun.Game
{
    /// <summary>
    /// Owns the timer-driven enemy phase; isEnemyTurn and enemyAttackCountNumber are shared between
    /// PlayerTurnEnd, WaitTimerEvent and EnemyAttackPatternRun, and every handler reaches game data
    /// through the static CharacterState and ItemState members rather than through fields of its
    /// own.
    /// </summary>
    class ActionList
    {
        /// <summary>
        /// The scene whose controls this class reads and writes; its ItemList rows, EnemyImages
        /// borders and EnemyTargetSelect radio buttons are indexed in step with the static item and
        /// enemy arrays.
        /// </summary>
        readonly DungeonScene scene;

        /// <summary>
        /// Paces the enemy phase at one tick per enemy slot, 0.5 seconds apart, plus one more tick
        /// that returns control; it also steps the player through turns lost to a stop, sleep or
        /// paralysis status.
        /// </summary>
        readonly DispatcherTimer waitTimer;
        /// <summary>
        /// True while enemy slots are still to act; WaitTimerEvent reads it to choose between
        /// running an enemy and finishing the phase.
        /// </summary>
        bool isEnemyTurn;
        /// <summary>
        /// Index of the next enemy slot to act in the current phase; it wraps to 0 after the last
        /// slot.
        /// </summary>
        int enemyAttackCountNumber;



        /// <summary>
        /// Builds the timer and hooks every button and the item list before drawing, so the first
        /// DisplayUpdate already has the selection handlers in place when it fills the list.
        /// </summary>
        internal ActionList (DungeonScene scene)
        {
            this.scene = scene;

            waitTimer = new DispatcherTimer ();
            waitTimer.Interval = TimeSpan.FromSeconds (0.5);
            // The tick only calls WaitTimerEvent; starting and stopping are done by PlayerTurnEnd,
            // WaitTimerEvent and DisplayUpdate.
            waitTimer.Tick += (sender, e) => WaitTimerEvent ();

            this.scene.Reset.Click += (sender, e) => ResetButtonAction ();

            ItemListEventSet ();
            ItemCommandEventSet ();
            PlayerCommandEventSet ();

            DisplayUpdate ();

        }



        /// <summary>
        /// The message is written after GameReset so it replaces whatever that reset's redraw put
        /// on the board.
        /// </summary>
        void ResetButtonAction ()
        {
            GameReset ();
            scene.MessageBoard.Text = "あなたは１階に戻りました";
        }

        /// <summary>
        /// アイテムリストのイベント登録
        /// </summary>
        void ItemListEventSet ()
        {
            // When the list holds no entries, this marks the selection change as handled.
            scene.ItemList.SelectionChanged += new SelectionChangedEventHandler((sender, e) =>
            {//何も表示されていないのにクリックしたときは何もしない
                if( scene.ItemList.Items.Count == 0 )
                    e.Handled = true;
            });

            scene.ItemList.SelectionChanged += new SelectionChangedEventHandler ((sender, e) =>
            {
                // Clearing the list in ItemListUpdate can leave nothing selected while still
                // raising this event, so -1 must be ignored before it is used as an index into
                // ItemState.List.
                if (scene.ItemList.SelectedIndex == -1)
                    return;

                string text = "";
                // List rows are built one per ItemState.List slot in the same order, so the
                // selected row index is also the item slot index.
                ItemState item = ItemState.List[scene.ItemList.SelectedIndex];
                if (!item.IsNull)
                {
                    // Builds a detail text from the name, a category word for the item type and
                    // the item's message; sticks and books then show remaining uses, and weapons
                    // show strength, both read from PlusNumber.
                    text = "・名前　" + item.Name + "\n";
                    text += "・分類　";
                    switch (item.ItemType)
                    {
                        case ItemData.ItemType.Book:
                            text += "本";
                            break;

                        case ItemData.ItemType.Ring:
                            text += "装飾品";
                            break;

                        case ItemData.ItemType.Stick:
                            text += "杖";
                            break;

                        case ItemData.ItemType.UseItem:
                            text += "消耗品";
                            break;

                        case ItemData.ItemType.Weapon:
                            text += "武器";
                            break;
                    }
                    text = text + "\n" + item.Message;
                    switch (item.ItemType)
                    {
                        case ItemData.ItemType.Stick:
                        case ItemData.ItemType.Book:
                            text += "\nあと" + item.PlusNumber + "回使えます";
                            break;

                        case ItemData.ItemType.Weapon:
                            text += "\n強さ " + item.PlusNumber;
                            break;
                    }
                }
                else
                    text = "なし";

                scene.MessageBoard.Text = text;
            });
        }

        /// <summary>
        /// アイテム操作コマンドの入力を確認
        /// </summary>
        void ItemCommandEventSet ()
        {
            // Use, throw and delete may end the turn, depending on what the item action reports;
            // equip and remove never end it.
            scene.ItemUseCommand.Click += new RoutedEventHandler ((sender, e) => ItemUseCommandAction ());
            scene.ItemDeleteCommand.Click += new RoutedEventHandler ((sender, e) => ItemDeleteCommandAction ());
            scene.ItemThrowCommand.Click += new RoutedEventHandler ((sender, e) => ItemThrowCommandAction ());
            scene.ItemEquipCommand.Click += new RoutedEventHandler ((sender, e) => ItemEquipCommandAction ());
            scene.ItemRemoveCommand.Click += new RoutedEventHandler ((sender, e) => ItemRemoveCommandAction ());
        }

        /// <summary>
        /// プレーヤーが操作するコマンドの入力を確認
        /// </summary>
        void PlayerCommandEventSet ()
        {
            // Move (except when it triggers an encounter), escape, wait and attack end through
            // PlayerTurnEnd; check, rest and the stairs command never call it.
            scene.MoveCommand.Click += new RoutedEventHandler ((sender, e) => MoveCommandAction ());
            scene.EscapeCommand.Click += new RoutedEventHandler ((sender, e) => EscapeCommandAction ());
            scene.StopCommand.Click += new RoutedEventHandler ((sender, e) => StopCommandAction ());
            scene.AttackCommand.Click += new RoutedEventHandler ((sender, e) => AttackCommandAction ());
            scene.StopAndHealCommand.Click += new RoutedEventHandler ((sender, e) => StopAndHealCommandAction ());
            scene.CheckCommand.Click += new RoutedEventHandler ((sender, e) => CheckCommandAction ());
            scene.NextFloorMoveCommand.Click += new RoutedEventHandler ((sender, e) => NextFloorMoveCommandAction ());
        }

        /// <summary>
        /// 色々見栄え更新
        /// </summary>
        void DisplayUpdate ()
        {
            // The status text and item list are redrawn first, then the game-over checks run;
            // enemy images are drawn last so they reflect any reset that just happened.
            var enemies = CharacterState.EnemyArray;
            CharacterState player = CharacterState.Player;

            PlayerStateViewUpdate ();
            ItemListUpdate ();

            // Both losing conditions end a running enemy phase: isEnemyTurn is cleared, the scene
            // re-enabled and the timer stopped before GameReset, so no later tick acts on the
            // reset state. GameReset calls DisplayUpdate again, so the two methods call each other
            // during a game-over.
            if (!player.IsDead)
            {
                // Only exactly 0 triggers this reset, and it is checked only while the player is
                // alive, so a death always gets the HP message instead.
                if (player.TurnLimit == 0)
                {
                    scene.MessageBoard.Text += "\n残りターンが0になったため、\nあなたは１階に戻されました";
                    isEnemyTurn = false;
                    scene.IsEnabled = true;
                    waitTimer.Stop ();
                    GameReset ();
                }
            }
            else
            {
                scene.MessageBoard.Text += "\nHPが0になったため、\nあなたは１階に戻されました";
                isEnemyTurn = false;
                scene.IsEnabled = true;
                waitTimer.Stop ();
                GameReset ();
            }

            for (int i = 0; i < enemies.Count; i++)
            {
                // Each enemy slot i has a Border at the same index in EnemyImages, and that
                // Border's child is the Image for the slot.
                var enemyImage = (scene.EnemyImages.Children[i] as Border).Child as Image;
                var enemy = enemies[i];
                if (!enemy.IsNull)
                {
                    // GhostGirl, NoviceNinja and Ninja stay invisible unless their status is
                    // SkillForget. Every other filled slot shows BitmapList.Array indexed by the
                    // enemy ID, and empty slots show nothing. CheckCommandAction hides the same
                    // three by name.
                    switch (enemy.EnemyIDName)
                    {
                        case EnemyData.EnemyName.GhostGirl:
                        case EnemyData.EnemyName.NoviceNinja:
                        case EnemyData.EnemyName.Ninja:
                            if (enemy.Abnormal == CharacterState.AbnormalType.SkillForget)
                                enemyImage.Source = BitmapList.Array[enemy.ID];
                            else
                                enemyImage.Source = null;
                            break;

                        default:
                            enemyImage.Source = BitmapList.Array[enemy.ID];
                            break;
                    }
                }
                else
                    enemyImage.Source = null;
            }
        }



        /// <summary>
        /// プレイヤーの状態を表示
        /// </summary>
        void PlayerStateViewUpdate ()
        {
            // Builds the status panel: floor and remaining turns, level, a word for the status, HP
            // as RealHP over MaxHP, RealPower, the equipped weapon bonus, EXP and the amount still
            // needed to level up. Status values missing from the switch, such as SkillForget, add
            // no word after the label.
            CharacterState player = CharacterState.Player;
            string text = "";
            text = player.FloorCount + " 階" + "　　残り " + player.TurnLimit + " ターン" + "\n\n";
            text += "主人公のステータス\n";

            text += "レベル " + player.LV;
            text += "　　状態異常 ";
            switch (player.Abnormal)
            {
                case CharacterState.AbnormalType.Not:
                    text += "なし";
                    break;

                case CharacterState.AbnormalType.Confusion:
                    text += "混乱";
                    break;

                case CharacterState.AbnormalType.Miss:
                    text += "幻惑";
                    break;

                case CharacterState.AbnormalType.OneTurnStop:
                    text += "1ターン停止";
                    break;

                case CharacterState.AbnormalType.Paralysis:
                    text += "麻痺";
                    break;

                case CharacterState.AbnormalType.Posion:
                    text += "毒";
                    break;

                case CharacterState.AbnormalType.Sleep:
                    text += "眠り";
                    break;
            }
            text += "\n";
            text += "HP " + player.RealHP + " / " + player.MaxHP;
            text += "　　力 " + player.RealPower;
            text += "　　武器 " + player.Weapon.EquipWeaponPlusNumber;
            text += "\n経験値 " + player.EXP + "　　レベルアップまで " + player.Next;
            scene.PlayerStateView.Text = text;
        }

        /// <summary>
        /// アイテムリストの更新
        /// </summary>
        void ItemListUpdate ()
        {
            // Rebuilds the list from scratch with one row per slot, empty slots included, so row
            // indices keep matching ItemState.List. Equipped items get an "E " prefix and the rest
            // two spaces so the names line up; the rest of the row is the item's string form.
            var itemArray = ItemState.List;
            var itemList = scene.ItemList.Items;
            itemList.Clear ();
            for (int i = 0; i < itemArray.Length; i++)
            {
                string text = "";
                var item = itemArray[i];
                if (item.IsEquip)
                    text = "E ";
                else
                    text = "  ";

                text += itemArray[i];
                itemList.Add (text);
            }
        }

        /// <summary>
        /// 色々初期化
        /// </summary>
        void GameReset ()
        {
            // Resets the player, every enemy slot and every item slot, then saves. A failed save
            // only shows an error box; the reset stands either way.
            var enemies = CharacterState.EnemyArray;
            var items = ItemState.List;

            CharacterState.Player.Reset (CharacterState.CharacterType.Player);
            for (int i = 0; i < enemies.Count; i++)
                enemies[i].Reset (CharacterState.CharacterType.Enemy);
            for (int i = 0; i < items.Length; i++)
                items[i].Reset ();

            if (!SaveData.Save ())
            {
                MessageBox.Show ("データを保存できませんでした", "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Redrawing here is what shows the reset state on screen.
            DisplayUpdate ();
        }



        /// <summary>
        /// プレイヤーがアクションを終えた時の処理
        /// </summary>
        void PlayerTurnEnd ()
        {
            // Spends one turn: the turn limit and the status counter each drop by 1 and the
            // automatic heal is added. The redraw that follows can already trigger a game-over
            // reset.
            CharacterState player = CharacterState.Player;
            player.TurnLimit -= 1;
            player.AbnormalLimitTurn -= 1;
            // AutoHealNumber is added on every spent turn, whether or not enemies are present.
            player.NowHP += player.AutoHealNumber;
            DisplayUpdate ();

            // If any enemy slot is filled, input is locked and the timer starts the enemy phase;
            // only a later tick or a reset re-enables the scene.
            if (!CharacterState.EnemyArray.All (enemy => enemy.IsNull))
            {
                scene.IsEnabled = false;
                isEnemyTurn = true;
                waitTimer.Start ();
            }
            else
            {
                // With no enemies present, a stop, sleep or paralysis status is used up at once,
                // and each remaining status turn costs one turn and gives one heal. For example,
                // if AbnormalLimitTurn is 3 after the decrement above, the loop removes 3 more
                // turns from TurnLimit before the redraw and the message.
                switch (player.Abnormal)
                {
                    case CharacterState.AbnormalType.OneTurnStop:
                    case CharacterState.AbnormalType.Sleep:
                    case CharacterState.AbnormalType.Paralysis:
                        while (player.AbnormalLimitTurn > 0)
                        {
                            player.TurnLimit -= 1;
                            player.AbnormalLimitTurn -= 1;
                            player.NowHP += player.AutoHealNumber;
                        }
                        DisplayUpdate ();
                        scene.MessageBoard.Text += "あなたはしばらく動けなかった";
                        break;
                }
            }
        }

        /// <summary>
        /// 何かを待つ為のタイマーのイベント
        /// </summary>
        private void WaitTimerEvent ()
        {
            // Runs every 0.5 seconds while the timer is on. During the enemy phase each tick runs
            // one slot; once the last slot has acted, the next tick takes the else branch.
            var player = CharacterState.Player;
            if (isEnemyTurn)
            {
                EnemyAttackPatternRun ();
            }
            else
            {
                // If the player is under a stop, sleep or paralysis status with more than one
                // status turn left, another turn is lost through PlayerTurnEnd; that call starts a
                // fresh enemy phase if enemies remain, and the timer keeps running. At 1 or less,
                // the counter drops, input is re-enabled and the timer stops. Any other status
                // simply ends the phase.
                switch (player.Abnormal)
                {
                    case CharacterState.AbnormalType.OneTurnStop:
                    case CharacterState.AbnormalType.Sleep:
                    case CharacterState.AbnormalType.Paralysis:
                        if (player.AbnormalLimitTurn > 1)
                        {
                            PlayerTurnEnd ();
                            // Written after PlayerTurnEnd so it replaces whatever that call put on
                            // the board.
                            scene.MessageBoard.Text = "あなたは動けない！";
                        }
                        else
                        {
                            player.AbnormalLimitTurn -= 1;
                            scene.IsEnabled = true;
                            waitTimer.Stop ();
                            scene.MessageBoard.Text = "あなたは動けるようになった";
                        }
                        break;

                    default:
                        waitTimer.Stop ();
                        scene.IsEnabled = true;
                        break;
                }
            }

            // Redraws after every tick, so enemy damage, or a game-over, shows while the phase is
            // still running.
            DisplayUpdate ();

        }

        /// <summary>
        /// 敵全員が攻撃をする
        /// </summary>
        void EnemyAttackPatternRun ()
        {
            // Handles one slot per call, the one at enemyAttackCountNumber, and clears the board
            // so it shows only this slot's actions. Empty slots still take up a tick.
            var enemies = CharacterState.EnemyArray;
            var enemy = enemies[enemyAttackCountNumber];

            scene.MessageBoard.Text = "";
            if (!enemy.IsNull)
            {//ターン開始前に異常状態だった場合
                // Acts AttackCount times, re-checking the status before each action. Confusion
                // skips the action when a roll from 0 to 100 lands below 80 (80 of 101 values).
                // SkillForget limits the enemy to a normal attack, sleep and paralysis skip the
                // action, and any other status uses the enemy's own pattern.
                for (int attackCount = 0; attackCount < enemy.AttackCount; attackCount++)
                {
                    switch (enemy.Abnormal)
                    {
                        case CharacterState.AbnormalType.Confusion:
                            if (Program.Random.Next (0, 101) < 80)
                                scene.MessageBoard.Text += enemy.Name + "は混乱している\n";
                            else
                                scene.MessageBoard.Text += EnemyNormalAttack (enemy); //普通と同じように攻撃
                            break;

                        case CharacterState.AbnormalType.SkillForget:
                            scene.MessageBoard.Text += EnemyNormalAttack (enemy); //普通と同じように攻撃
                            break;

                        case CharacterState.AbnormalType.Sleep:
                        case CharacterState.AbnormalType.Paralysis:
                            scene.MessageBoard.Text += enemy.Name + "は動けない\n";
                            break;

                        default:
                            EnemyAttackPatternSelect (enemy);
                            break;
                    }
                }

                // The status counter drops once per enemy turn, not once per action, and the
                // status is cleared on the turn the counter reaches exactly 0.
                enemy.AbnormalLimitTurn -= 1;
                if (enemy.AbnormalLimitTurn == 0)
                    enemy.Abnormal = CharacterState.AbnormalType.Not;

            }

            // After the last slot the index wraps to 0 and isEnemyTurn is cleared, so the next
            // tick returns control to the player. With N slots, a phase takes N ticks plus one
            // more that hands back control.
            enemyAttackCountNumber++;
            if (enemyAttackCountNumber >= enemies.Count)
            {
                enemyAttackCountNumber = 0;
                isEnemyTurn = false;
            }
        }
        /// <summary>
        /// 攻撃パターンセレクター
        /// </summary>
        /// <param name="enemy"></param>
        void EnemyAttackPatternSelect (CharacterState enemy)
        {
            string text = "";
            // Chooses the pattern table by enemy ID range: below 13, 13 to 28, 29 to 42, and 43
            // upward. An enemy name not handled in its range's switch falls through to a normal
            // attack.
            if (enemy.ID < 13)
                text = EnemyAttackPatternSelectChapter1 (enemy);
            else if (enemy.ID < 29)
                text = EnemyAttackPatternSelectChapter2 (enemy);
            else if (enemy.ID < 43)
                text = EnemyAttackPatternSelectChapter3 (enemy);
            else
                text = EnemyAttackPatternSelectEndless (enemy);

            scene.MessageBoard.Text += text;
        }

        /// <summary>
        /// 第１章（エレベーター版）の攻撃パターンのスマートメソッド
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyAttackPatternSelectChapter1 (CharacterState enemy)
        {
            // Every roll here is rand.Next(0, 101), which yields 0 to 100, so "< 20" passes on 20
            // of 101 values and "< 50" on 50 of 101. A special move replaces the normal attack for
            // that action; an action never does both.
            var rand = Program.Random;

            string text = "";
            switch (enemy.EnemyIDName)
            {
                case EnemyData.EnemyName.SnowGirl:
                    if (rand.Next (0, 101) < 20)
                    {
                        text = enemy.Name + "は冷たい息を吐いた\n";
                        // The breath line always appears, but the status line is added only when
                        // PlayerSetAbnormal reports a change, so a player already in that status
                        // sees no second line.
                        if (PlayerSetAbnormal(CharacterState.AbnormalType.OneTurnStop, 2))
                        {
                            text += "あなたは動けなくなった\n";
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.SpearUser:
                    if (rand.Next (0, 101) < 50)
                    {
                        // The spear thrust is a normal attack scaled by 1.2, using the given text
                        // in place of the plain attack line.
                        text = EnemyStrongNormalAttack (enemy, "は槍で突いた");
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Turip:
                    if (rand.Next (0, 101) < 50)
                    {
                        text = enemy.Name + "は花粉をまき散らした\n";
                        // Poison lasts 100 status turns.
                        if (PlayerSetAbnormal(CharacterState.AbnormalType.Posion, 100))
                        {
                            text += "あなたは毒に侵された\n";
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.DecomposedGirl:
                    if (rand.Next (0, 101) < 20)
                    {
                        text = enemy.Name + "は体液を吐いた\n";
                        // Lowers the equipped weapon's bonus by 1; if no weapon is equipped, only
                        // the spit line appears.
                        if (PlayerEquipWeaponPlusNumberDown ())
                        {
                            text += "武器が劣化してしまった\n";
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Magician:
                    // Passes a base of 15 to EnemyMagicAttack, which has no hit check, so this
                    // damage always lands.
                    if (rand.Next (0, 101) < 70)
                        text = EnemyMagicAttack (enemy, 15);
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                default:
                    text = EnemyNormalAttack (enemy);
                    break;

            }
            return text;
        }

        /// <summary>
        /// 第２章（エレベーター版）の攻撃パターンのスマートメソッド
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyAttackPatternSelectChapter2 (CharacterState enemy)
        {
            // Follows the same roll scheme as chapter 1; this range adds theft of unequipped
            // items, self-healing, extra actions, summoning and a base-50 spell.
            var rand = Program.Random;

            string text = "";
            switch (enemy.EnemyIDName)
            {
                case EnemyData.EnemyName.Thirf:
                    if (rand.Next (0, 101) < 40)
                    {
                        // Thieves in this range take only unequipped items; if the random pick
                        // lands on an equipped item, nothing is stolen.
                        text = ItemStealUnequipped (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Lily:
                    if (rand.Next (0, 101) < 50)
                    {
                        text = enemy.Name + "は花粉をまき散らした\n";
                        if (PlayerSetAbnormal(CharacterState.AbnormalType.Posion, 100))
                        {
                            text += "あなたは毒に侵された\n";
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.SnowLady:
                    if (rand.Next (0, 101) < 20)
                    {
                        text = enemy.Name + "は冷たい息を吐いた\n";
                        if (PlayerSetAbnormal(CharacterState.AbnormalType.OneTurnStop, 2))
                        {
                            text += "あなたは動けなくなった\n";
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Sharman:
                    if (rand.Next (0, 101) < 50)
                    {
                        // Sharman restores only its own HP, setting it to MaxHP.
                        text = EnemyHealSkillSelf (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.SpearGirl:
                    if (rand.Next (0, 101) < 50)
                    {
                        text = EnemyStrongNormalAttack (enemy, "は槍で突いた");
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Charmer:
                    if (rand.Next (0, 101) < 20)
                    {
                        text = enemy.Name + "は謎の魔法を唱えた\n";
                        // EnemyAttackCountPlus may pick any filled slot, the caster included; that
                        // slot's AttackCount becomes 2 and is read the next time the slot acts.
                        text += EnemyAttackCountPlus ();
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.IdolGroup:
                    if (rand.Next (0, 101) < 30)
                    {
                        text = enemy.Name + "は別々に行動し始めた\n";
                        // Summons an Idol into a random empty slot; if no slot is empty, only the
                        // first line appears.
                        text += CallEnemy (EnemyData.EnemyName.Idol);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Slime:
                    if (rand.Next (0, 101) < 20)
                    {
                        text = enemy.Name + "は体液を吐いた\n";
                        if (PlayerEquipWeaponPlusNumberDown ())
                        {
                            text += "武器が劣化してしまった\n";
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.DevilGirl:
                    // DevilGirl and Witch use a base of 50 and DevilQueen a base of 100, all with
                    // the same 70-of-101 chance.
                    if (rand.Next (0, 101) < 70)
                        text = EnemyMagicAttack (enemy, 50);
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.LadyFighter:
                    if (rand.Next (0, 101) < 50)
                    {
                        text = EnemyStrongNormalAttack (enemy, "は槍で突いた");
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                default:
                    text = EnemyNormalAttack (enemy);
                    break;

            }
            return text;
        }

        /// <summary>
        /// 第３章（エレベーター版）の攻撃パターンのスマートメソッド
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyAttackPatternSelectChapter3 (CharacterState enemy)
        {
            // Follows the same roll scheme; this range can steal equipped items, call fixed
            // allies, heal one ally and inflict one of several statuses.
            var rand = Program.Random;

            string text = "";
            switch (enemy.EnemyIDName)
            {
                case EnemyData.EnemyName.MediumThirf:
                    if (rand.Next (0, 101) < 40)
                    {
                        text = ItemStealAny (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.YankeeGirlLeader:
                    if (rand.Next (0, 101) < 30)
                    {
                        text = enemy.Name + "は仲間を呼んだ\n";
                        // Summons a YankeeGirl into a random empty slot; Haze does the same with
                        // DecomposedLady.
                        text += CallEnemy (EnemyData.EnemyName.YankeeGirl);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Wicked:
                    if (rand.Next (0, 101) < 20)
                    {
                        text = enemy.Name + "は誘惑してきた\n";
                        // Picks one of three statuses with equal odds: poison for 100 turns, a
                        // 2-turn stop, or confusion for 10 turns.
                        switch (rand.Next (0, 3)) {
                            case 0: if( PlayerSetAbnormal(CharacterState.AbnormalType.Posion, 100) )
                                    text += "あなたは毒に侵された\n";
                                break;
                            case 1: if( PlayerSetAbnormal(CharacterState.AbnormalType.OneTurnStop, 2) )
                                    text += "あなたは動けない\n";
                                break;
                            case 2: if( PlayerSetAbnormal(CharacterState.AbnormalType.Confusion, 10) )
                                    text += "あなたは混乱した\n";
                                break;
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Angel:
                    if (rand.Next (0, 101) < 50)
                    {
                        // Fully heals one random filled slot, which may be the healer itself.
                        text = EnemyHealSkillOne (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.SpearSoldier:
                    if (rand.Next (0, 101) < 50)
                    {
                        text = EnemyStrongNormalAttack (enemy,"は槍で突いた");
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Founder:
                    if (rand.Next (0, 101) < 30)
                    {
                        text = enemy.Name + "は謎の魔法を唱えた\n";
                        text += EnemyAttackCountPlus ();
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Witch:
                    if (rand.Next (0, 101) < 70)
                        text = EnemyMagicAttack (enemy, 50);
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Haze:
                    if (rand.Next (0, 101) < 30)
                    {
                        text = enemy.Name + "は仲間を呼んだ\n";
                        text += CallEnemy (EnemyData.EnemyName.DecomposedLady);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.DecomposedLady:
                    if (rand.Next (0, 101) < 20)
                    {
                        text = enemy.Name + "は体液を吐いた\n";
                        if (PlayerEquipWeaponPlusNumberDown ())
                        {
                            text += "武器が劣化してしまった\n";
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                default:
                    text = EnemyNormalAttack (enemy);
                    break;

            }
            return text;
        }

        /// <summary>
        /// 第４章以降の攻撃パターンのスマートメソッド
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyAttackPatternSelectEndless (CharacterState enemy)
        {
            // Used for IDs 43 and above; unlike the other tables, BombGirl here acts on its own HP
            // rather than on a roll.
            var rand = Program.Random;
            var player = CharacterState.Player;

            string text = "";
            switch (enemy.EnemyIDName)
            {
                case EnemyData.EnemyName.ItemUser:
                    if (rand.Next (0, 101) < 50)
                    {
                        text = ItemUseCompulsion (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Hermit:
                    if (rand.Next (0, 101) < 50)
                    {
                        text = enemy.Name + "は謎の魔法を唱えた\n";
                        text += EnemyAttackCountPlus ();
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.BombGirl:
                    // Once its RealHP falls below 40, BombGirl sets the player's HP to 1, whatever
                    // it was, and clears its own slot with Reset instead of being defeated through
                    // AttackCommandAction.
                    if (enemy.RealHP < 40)
                    {
                        text = enemy.Name + "は爆発した\n" + "あなたのHPが1になった";
                        player.NowHP = 1;
                        enemy.Reset (CharacterState.CharacterType.Enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.VolunteerWoman:
                    if (rand.Next (0, 101) < 30)
                    {
                        text = enemy.Name + "は誘惑してきた\n";
                        // Picks one of six statuses with equal odds; the number passed with each
                        // is its length in status turns.
                        switch (rand.Next (0, 6))
                        {
                            case 0:
                                if (PlayerSetAbnormal(CharacterState.AbnormalType.Posion, 100))
                                    text += "あなたは毒に侵された\n";
                                break;
                            case 1:
                                if (PlayerSetAbnormal(CharacterState.AbnormalType.OneTurnStop, 2))
                                    text += "あなたは動けない\n";
                                break;
                            case 2:
                                if (PlayerSetAbnormal(CharacterState.AbnormalType.Confusion, 10))
                                    text += "あなたは混乱した\n";
                                break;
                            case 3:
                                if (PlayerSetAbnormal(CharacterState.AbnormalType.Paralysis, 3))
                                    text += "あなたは麻痺した\n";
                                break;
                            case 4:
                                if (PlayerSetAbnormal(CharacterState.AbnormalType.Sleep, 10))
                                    text += "あなたは眠ってしまった\n";
                                break;
                            case 5:
                                if (PlayerSetAbnormal(CharacterState.AbnormalType.Miss, 5))
                                    text += "あなたは幻に包まれた\n";
                                break;
                        }
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Mist:
                    if (rand.Next (0, 101) < 30)
                    {
                        text = enemy.Name + "は仲間を呼んだ\n";
                        // Unlike CallEnemy, the summoned enemy is drawn from the current floor's
                        // encounter row.
                        text += CallFloorEnemy ();
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.Priest:
                    if (rand.Next (0, 101) < 50)
                    {
                        // Raises the power of every filled slot; see EnemyPowerUp for the integer
                        // rounding.
                        text = EnemyPowerUp (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.HighThirf:
                    if (rand.Next (0, 101) < 40)
                    {
                        text = ItemStealAny (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.HatSharman:
                    if (rand.Next (0, 101) < 50)
                    {
                        // Fully heals every filled slot, the caster included.
                        text = EnemyHealSkillAll (enemy);
                    }
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                case EnemyData.EnemyName.DevilQueen:
                    if (rand.Next (0, 101) < 70)
                        text = EnemyMagicAttack (enemy, 100);
                    else
                        text = EnemyNormalAttack (enemy);
                    break;

                default:
                    text = EnemyNormalAttack (enemy);
                    break;

            }
            return text;
        }

        /// <summary>
        /// 普通の敵の攻撃スマートメソッド
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyNormalAttack (CharacterState enemy)
        {
            // Damage is computed before the hit check and discarded on a miss. A hit wakes a
            // sleeping player and zeroes the status counter.
            CharacterState player = CharacterState.Player;
            var damage = enemy.GetStrikingDamageNumber ();
            string text = "";

            if (enemy.AttackHitCheck ())
            {
                player.NowHP -= damage;
                text = enemy.Name + "の攻撃\n" +
                       "あなたは" + damage + "のダメージを受けた\n";
                if (player.Abnormal == CharacterState.AbnormalType.Sleep)
                {
                    player.Abnormal = CharacterState.AbnormalType.Not;
                    player.AbnormalLimitTurn = 0;
                    text += "あなたは目を覚ました\n";
                }
            }
            else
            {
                text = enemy.Name + "の攻撃\n" +
                       "あなたはかわした\n";
            }

            return text;
        }

        /// <summary>
        /// 強くした普通の敵の攻撃スマートメソッド
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyStrongNormalAttack (CharacterState enemy,string message)
        {
            CharacterState player = CharacterState.Player;
            var damage = enemy.GetStrikingDamageNumber ();
            string text = "";

            // Truncates after scaling, so a base of 17 becomes 20.4 and then 20. On a miss, the
            // text is the plain attack line, not the custom message.
            damage = (int)(damage * 1.2);

            if (enemy.AttackHitCheck ())
            {
                player.NowHP -= damage;
                text = enemy.Name + message + "\n" +
                       "あなたは" + damage + "のダメージを受けた\n";
                if (player.Abnormal == CharacterState.AbnormalType.Sleep)
                {
                    player.Abnormal = CharacterState.AbnormalType.Not;
                    player.AbnormalLimitTurn = 0;
                    text += "あなたは目を覚ました\n";
                }
            }
            else
            {
                text = enemy.Name + "の攻撃\n" +
                       "あなたはかわした\n";
            }

            return text;
        }

        /// <summary>
        /// プレイヤーの状態異常
        /// </summary>
        /// <param name="abnormal"></param>
        /// <param name="turn"></param>
        /// <returns></returns>
        bool PlayerSetAbnormal(CharacterState.AbnormalType abnormal,int turn)
        {
            // Returns false without changes if the player already has this status, so its turn
            // count is not refreshed. If the value read back after the assignment differs, the
            // setter did not take it, and the method returns false without touching
            // AbnormalLimitTurn. Callers use the result only to decide whether to add a status
            // line.
            var player = CharacterState.Player;
            if (player.Abnormal != abnormal)
            {
                player.Abnormal = abnormal;
                if (player.Abnormal != abnormal) return false;
                player.AbnormalLimitTurn = turn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 魔法を使う敵の攻撃スマートメソッド
        /// </summary>
        /// <param name="enemy"></param>
        /// <param name="damage"></param>
        /// <returns></returns>
        string EnemyMagicAttack (CharacterState enemy, int damage)
        {
            // Halves the base first with integer division, then scales it by GetDamagePercent and
            // truncates. For example, 15 with a magic guard becomes 7, and with a percent of 0.8
            // it would end at 5 (5.6 truncated). Magic has no hit check.
            var player = CharacterState.Player;
            if (player.IsRealMagicGuard)
                damage /= 2;
            damage = (int)(damage * enemy.GetDamagePercent ());

            player.NowHP -= damage;

            return enemy.Name + "は魔法を唱えた\n" +
                   "あなたは" + damage + "のダメージを受けた\n";
        }

        /// <summary>
        /// プレイヤーの武器の攻撃力を１下げる
        /// </summary>
        /// <returns></returns>
        bool PlayerEquipWeaponPlusNumberDown ()
        {
            // Acts on the first equipped weapon in slot order, lowering the item's PlusNumber and
            // the player's equipped bonus together so both displays agree. Returns false when no
            // weapon is equipped.
            var items = ItemState.List;
            for (int i = 0; i < items.Length; i++)
            {
                var item = items[i];
                if (item.ItemType == ItemData.ItemType.Weapon)
                {
                    if (item.IsEquip)
                    {
                        CharacterState.Player.Weapon.EquipWeaponPlusNumber -= 1;
                        item.PlusNumber--;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// アイテムが盗まれる
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string ItemStealUnequipped (CharacterState enemy)
        {
            // Picks a random index from 0 to the number of filled slots minus one; with no items,
            // Next(0, 0) returns 0 and the empty slot 0 is left alone. Nothing is taken when the
            // player's ring has IsItemStealGuard or the chosen item is equipped, yet the header
            // line is still returned.
            string text = "";
            ItemState item = null;
            int itemCount = 0;

            text = enemy.Name + "のアイテム盗み\n";
            for (int i = 0; i < ItemState.List.Length; i++)
                if (!ItemState.List[i].IsNull)
                    itemCount += 1;

            item = ItemState.List[Program.Random.Next (0, itemCount)];
            if (!item.IsNull && !CharacterState.Player.Ring.IsItemStealGuard)
            {
                if (!item.IsEquip)
                {
                    text += item.Name + "を盗まれた\n";
                    ItemState.ItemDelete (item);
                }
            }


            return text;
        }

        /// <summary>
        /// アイテムが盗まれる
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string ItemStealAny (CharacterState enemy)
        {
            // Uses the same selection as ItemStealUnequipped, but an equipped item can be taken
            // too; only the ring guard prevents it.
            string text = "";
            ItemState item = null;
            int itemCount = 0;

            text = enemy.Name + "のアイテム盗み\n";
            for (int i = 0; i < ItemState.List.Length; i++)
                if (!ItemState.List[i].IsNull)
                    itemCount += 1;

            item = ItemState.List[Program.Random.Next (0, itemCount)];
            if (!item.IsNull && !CharacterState.Player.Ring.IsItemStealGuard)
            {
                text += item.Name + "を盗まれた\n";
                ItemState.ItemDelete (item);
            }


            return text;
        }

        /// <summary>
        /// 敵全体の攻撃力上げ
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyPowerUp (CharacterState enemy)
        {
            // Adds 5 percent using integer division, which rounds down: power 30 gains 30 * 5 /
            // 100 = 1 and becomes 31, while any power below 20 gains nothing. Every filled slot is
            // raised, the caster included.
            var enemies = CharacterState.EnemyArray;
            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].IsNull)
                {
                    enemies[i].Power += enemies[i].Power * 5 / 100; //５%上げ
                }
            }

            return enemy.Name + "は邪神に祈りをささげた\n敵全体の攻撃力が上がった\n";
        }

        /// <summary>
        /// 自分だけを回復
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyHealSkillSelf (CharacterState enemy)
        {
            string text = "";
            enemy.NowHP = enemy.MaxHP;
            text = enemy.Name + "は祈りをささげた\n" +
                   enemy.Name + "が完全回復した";
            return text;
        }

        /// <summary>
        /// 仲間１人を回復
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyHealSkillOne (CharacterState enemy)
        {
            // Collects the filled slot indices and heals one at random, returning an empty string
            // if none is filled. When the caller is a live enemy in the array, that enemy is
            // itself in the list.
            List<int> healList = new List<int>();
            var enemies = CharacterState.EnemyArray;
            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].IsNull)
                    healList.Add (i);
            }

            if (healList.Count > 0)
            {
                int selectChara = healList[Program.Random.Next (0, healList.Count)];
                enemies[selectChara].NowHP = enemies[selectChara].MaxHP;
                return enemy.Name + "は祈りをささげた\n" + enemies[selectChara].Name + "が完全回復した\n";
            }
            else
                return "";
        }

        /// <summary>
        /// 敵全体を回復
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string EnemyHealSkillAll (CharacterState enemy)
        {
            var enemies = CharacterState.EnemyArray;
            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].IsNull)
                    enemies[i].NowHP = enemies[i].MaxHP;
            }
            return enemy.Name + "は祈りをささげた\n敵全体のHPが完全回復した\n";
        }

        /// <summary>
        /// （のっぺらお化け版）仲間１人を呼ぶ
        /// </summary>
        /// <returns></returns>
        string CallEnemy (EnemyData.EnemyName enemyID)
        {
            // Gathers the empty slot indices and fills one at random with the given enemy, setting
            // its EXP to 0. If no slot is empty, nothing changes and an empty string is returned.
            List<int> nullPlace = new List<int>();
            var enemies = CharacterState.EnemyArray;
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].IsNull)
                    nullPlace.Add (i);
            }

            if (nullPlace.Count > 0)
            {
                int index = nullPlace[Program.Random.Next (0, nullPlace.Count)];
                enemies[index].Reset (CharacterState.CharacterType.Enemy, (int)enemyID);
                enemies[index].EXP = 0;
                return enemies[index].Name + "が現れた\n";
            }
            else
                return "";
        }

        /// <summary>
        /// （霧野郎版）仲間１人を呼ぶ
        /// </summary>
        /// <returns></returns>
        string CallFloorEnemy ()
        {
            List<int> nullPlace = new List<int>();
            var enemies = CharacterState.EnemyArray;
            var rand = Program.Random;
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].IsNull)
                    nullPlace.Add (i);
            }

            if (nullPlace.Count > 0)
            {
                // The row index is FloorCount minus 1, clamped to the last row of
                // EnemyEncouterData.Array, so floors beyond the table reuse its last row; with 10
                // rows, floor 15 uses row 9. The enemy ID is a random entry from that row.
                int floor = CharacterState.Player.FloorCount - 1;
                if (floor > EnemyEncouterData.Array.Length - 1)
                    floor = EnemyEncouterData.Array.Length - 1;
                int enemyID = EnemyEncouterData.Array[floor][rand.Next (0, EnemyEncouterData.Array[floor].Length)];
                int index = nullPlace[Program.Random.Next (0, nullPlace.Count)];
                enemies[index].Reset (CharacterState.CharacterType.Enemy, enemyID);
                enemies[index].EXP = 0;
                return enemies[index].Name + "が現れた\n";
            }
            else
                return "";
        }

        /// <summary>
        /// 攻撃する回数を増やす
        /// </summary>
        /// <returns></returns>
        string EnemyAttackCountPlus ()
        {
            // Picks a random filled slot, not necessarily the caster, and sets its AttackCount to
            // 2; picking the same slot again changes nothing.
            var enemies = CharacterState.EnemyArray;
            List<int> characterSelectList = new List<int>();
            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].IsNull)
                    characterSelectList.Add (i);
            }

            if (characterSelectList.Count > 0)
            {
                int index = characterSelectList[Program.Random.Next (0, characterSelectList.Count)];
                enemies[index].AttackCount = 2;
                return enemies[index].Name + "の行動回数が２になった\n";
            }
            else
                return "";
        }

        /// <summary>
        /// 消耗品使わせてくる
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        string ItemUseCompulsion (CharacterState enemy)
        {
            // Picks a random filled item slot, equipped or not, and applies it to the player,
            // returning the enemy's line plus the item's result text. Returns an empty string if
            // the player has no items.
            string text = "";
            List<int> itemSelectList = new List<int>();
            var items = ItemState.List;
            for (int i = 0; i < items.Length; i++)
            {
                if (!items[i].IsNull)
                    itemSelectList.Add (i);
            }

            if (itemSelectList.Count > 0)
            {
                int index = itemSelectList[Program.Random.Next (0, itemSelectList.Count)];
                var item = items[index];

                text = enemy.Name + "は\n" + item.Name + "を使わせてきた\n";
                text += item.ItemUseAndDelete(CharacterState.Player);//ターン追加しない
            }
            return text;
        }



        /// <summary>
        /// 「すすむ」
        /// </summary>
        void MoveCommandAction ()
        {
            // The roll is taken even when an enemy blocks the way. For 0 to 99: below 40 gives
            // nothing (40%), 40 to 69 an item (30%), 70 to 79 an encounter (10%) and 80 to 99
            // stairs (20%). Every outcome except stairs clears IsFindStairs.
            var rand = Program.Random;
            int randomNumber = rand.Next (0, 100);

            if (!IsEnemyCheck ())
            {//敵がいないとき
                CharacterState player = CharacterState.Player;
                scene.MessageBoard.Text = "あなたは前に進んだ\n";
                if (randomNumber < 40)
                {//何もないとき
                    player.IsFindStairs = false;
                    scene.MessageBoard.Text += "何もなかった";
                    PlayerTurnEnd ();
                }
                else if (randomNumber < 70)
                {//アイテムを見つけた時
                    player.IsFindStairs = false;
                    ItemState.ItemGet ();
                    scene.MessageBoard.Text += "アイテムを拾った";
                    PlayerTurnEnd ();

                }
                else if (randomNumber < 80)
                {//敵が現れたとき
                    // An encounter spends the turn by hand instead of through PlayerTurnEnd,
                    // because PlayerTurnEnd would see the new enemies and start their phase at
                    // once; the enemies first act after the player's next action.
                    player.IsFindStairs = false;
                    player.TurnLimit -= 1;
                    player.AbnormalLimitTurn -= 1;
                    player.NowHP += player.AutoHealNumber;
                    scene.MessageBoard.Text += "敵が現れた";
                    EncounterEnemies ();
                    DisplayUpdate ();
                }
                else
                {//次の階に行く階段を見つけた時
                    player.IsFindStairs = true;
                    scene.MessageBoard.Text += "階段を見つけた！";
                    PlayerTurnEnd ();

                }
            }
            else
            {//敵がいるとき
                // Being blocked still costs a turn and gives the enemies their phase.
                scene.MessageBoard.Text = "敵がいて進めない！";
                PlayerTurnEnd ();
            }
        }
        /// <summary>
        /// 「にげる」
        /// </summary>
        void EscapeCommandAction ()
        {//逃げられなかった時は何もなし
            string text = "";
            // Next(0, 100) > 10 succeeds on 11 to 99, which is 89 of 100 values. On failure only
            // the turn is spent.
            if (Program.Random.Next (0, 100) > 10)
            {
                var enemies = CharacterState.EnemyArray;
                text = "逃走に成功した\n";
                for (int i = 0; i < enemies.Count; i++)
                {//遠距離の奴らは逃げるときだけ攻撃してくる
                    // On success, the listed ranged types each hit once for their normal damage,
                    // with no hit check, unless they are skill-forgotten, paralysed or asleep.
                    // Then every slot is reset, filled or not.
                    if (enemies[i].Abnormal != CharacterState.AbnormalType.SkillForget &&
                        enemies[i].Abnormal != CharacterState.AbnormalType.Paralysis &&
                        enemies[i].Abnormal != CharacterState.AbnormalType.Sleep)
                        switch (enemies[i].EnemyIDName)
                        {
                            case EnemyData.EnemyName.BowUser:
                            case EnemyData.EnemyName.RobotGirl:
                            case EnemyData.EnemyName.BowSoldier:
                            case EnemyData.EnemyName.LadyArmy:
                                var damage = enemies[i].GetStrikingDamageNumber ();
                                CharacterState.Player.NowHP -= damage;
                                text += enemies[i].Name + "は攻撃してきた！あなたは" + damage + "のダメージを受けた！\n";
                                break;
                        }
                    enemies[i].Reset (CharacterState.CharacterType.Enemy);
                }
            }
            else
            {
                text = "逃げられなかった！";
            }
            scene.MessageBoard.Text = text;
            PlayerTurnEnd ();
        }
        /// <summary>
        /// 「たたずまい」
        /// </summary>
        void StopCommandAction ()
        {//動かずターンを進める
            // Waiting costs a turn like any other action and lets any enemies present act.
            scene.MessageBoard.Text = "あなたはその場で待機した";
            PlayerTurnEnd ();
        }
        /// <summary>
        /// 「こうげき」
        /// </summary>
        void AttackCommandAction ()
        {
            string text = "";
            // The target comes from the radio buttons, or is picked at random when the player is
            // confused. Picking an empty slot still costs the turn.
            CharacterState targetEnemy = SelectTargetEnemy ();
            CharacterState player = CharacterState.Player;

            if (!targetEnemy.IsNull)
            {
                text = "あなたは" + targetEnemy.Name + "を攻撃した\n";
                if (player.AttackHitCheck ())
                {
                    int damage = player.GetStrikingDamageNumber ();
                    text += damage + "のダメージを与えた\n";
                    targetEnemy.NowHP -= damage;
                    // A defeated enemy's slot is reset after DefeatChara adds its text, while a
                    // sleeping survivor is woken by the hit.
                    if (targetEnemy.IsDead)
                    {
                        text += player.DefeatChara (targetEnemy);
                        targetEnemy.Reset (CharacterState.CharacterType.Enemy);
                    }
                    else
                    {
                        if (targetEnemy.Abnormal == CharacterState.AbnormalType.Sleep)
                        {//眠りから起こす
                            targetEnemy.Abnormal = CharacterState.AbnormalType.Not;
                            targetEnemy.AbnormalLimitTurn = 0;
                            text += targetEnemy.Name + "は目を覚ました\n";
                        }
                    }
                }
                else
                    text += "しかし外れてしまった";

            }
            else
                text += "しかし前方に敵はいなかった";
            scene.MessageBoard.Text = text;

            PlayerTurnEnd ();
        }
        /// <summary>
        /// 「やすむ」
        /// </summary>
        void StopAndHealCommandAction ()
        {
            CharacterState player = CharacterState.Player;
            string text = "";

            // Resting is refused while any enemy is present. Otherwise each step adds
            // AutoHealNumber and costs one turn and one status turn, until RealHP reaches MaxHP or
            // only one turn is left. It never spends the last turn, so the redraw cannot trigger
            // the turn-limit reset.
            if (!IsEnemyCheck ())
            {
                if (player.RealHP < player.MaxHP)
                    while (player.RealHP < player.MaxHP)
                    {
                        // For example, if each step raises RealHP by 5 and it starts 20 below
                        // MaxHP with 50 turns left, four steps run and 46 turns remain.
                        if (player.TurnLimit > 1)
                        {
                            player.NowHP += player.AutoHealNumber;
                            player.TurnLimit -= 1;
                            player.AbnormalLimitTurn -= 1;
                            text = "HPが完全回復しました";
                        }
                        else
                        {
                            text = "フロアに滞在できるターン数が\n残り1ターンになってしまいました！\n次のフロアに移動しないとゲームオーバーです！";
                            break;
                        }
                    }
                else
                    text = "HPを回復する必要はありません";
            }
            else
                text = "敵がいます\n回復する余裕はありません！";

            // Only a redraw follows, with no PlayerTurnEnd, because this branch runs only when no
            // enemy is present.
            scene.MessageBoard.Text = text;
            DisplayUpdate ();
        }
        /// <summary>
        /// 「次へ進む」
        /// </summary>
        void NextFloorMoveCommandAction ()
        {
            CharacterState player = CharacterState.Player;
            // Needs IsFindStairs, which only the stairs outcome of MoveCommandAction sets. Taking
            // the stairs gives 3 to 6 items (Next(3, 7)), restores the full turn limit and resets
            // abnormal-guard item use; it costs no turn and starts no enemy phase.
            if (player.IsFindStairs)
            {
                var rand = Program.Random;
                int count = rand.Next (3, 7);

                for (int i = 0; i < count; i++)
                {
                    ItemState.ItemGet ();
                }

                player.IsFindStairs = false;
                // FloorCount rises before the message is built, so the text shows the new floor;
                // the new floor also picks the encounter row used by EncounterEnemies and
                // CallFloorEnemy.
                player.FloorCount += 1;
                player.TurnLimit = CharacterState.MaxTurnLimit;
                player.UseAbnormalGuardItemReset ();
                scene.MessageBoard.Text = player.FloorCount + "階に進みました\n" + "アイテムをいくつか拾いました";
                DisplayUpdate ();
            }
            else
                scene.MessageBoard.Text = "階段が近くにありません";
        }
        /// <summary>
        /// 「しらべる」
        /// </summary>
        void CheckCommandAction ()
        {
            // Lists each slot from left to right; GhostGirl, NoviceNinja and Ninja show as an
            // unknown presence unless skill-forgotten, matching DisplayUpdate. Checking costs no
            // turn.
            var enemies = CharacterState.EnemyArray;
            string text = "左から順に\n";
            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].IsNull)
                {
                    switch (enemies[i].EnemyIDName)
                    {
                        case EnemyData.EnemyName.GhostGirl:
                        case EnemyData.EnemyName.NoviceNinja:
                        case EnemyData.EnemyName.Ninja:
                            if (enemies[i].Abnormal == CharacterState.AbnormalType.SkillForget)
                                text = text + enemies[i].Name + "がいます\n";
                            else
                                text += "何かがいます\n";
                            break;

                        default:
                            text = text + enemies[i].Name + "がいます\n";
                            break;
                    }
                }
                else
                    text += "敵はいません\n";

            }
            scene.MessageBoard.Text = text;

        }

        /// <summary>
        /// 「アイテムを使う」
        /// </summary>
        void ItemUseCommandAction ()
        {
            // Nothing happens without a selected row. The item action reports through check
            // whether a turn was used, and only then does the turn end.
            if (CheckItemListSelect ())
            {
                bool check = false;
                // A target is chosen before the item acts, so a confused player's random pick also
                // moves the radio selection.
                CharacterState targetEnemy = SelectTargetEnemy ();
                scene.MessageBoard.Text = GetItemListSelectItem().UseAction(ref check, targetEnemy);
                if (check)
                    PlayerTurnEnd ();
            }
        }
        /// <summary>
        /// 「すてる」
        /// </summary>
        void ItemDeleteCommandAction ()
        {
            // As with using an item, the turn ends only when DeleteAction sets check.
            if (CheckItemListSelect ())
            {
                bool check = false;
                scene.MessageBoard.Text = GetItemListSelectItem().DeleteAction(ref check);
                if(check)
                    PlayerTurnEnd ();
            }
        }
        /// <summary>
        /// 「なげる」
        /// </summary>
        void ItemThrowCommandAction ()
        {
            if (CheckItemListSelect ())
            {
                bool check = false;
                CharacterState targetEnemy = SelectTargetEnemy ();
                scene.MessageBoard.Text = GetItemListSelectItem().ThrowAction(ref check, targetEnemy);
                if(check)
                    PlayerTurnEnd ();
            }
        }
        /// <summary>
        /// 「そうびする」
        /// </summary>
        void ItemEquipCommandAction ()
        {
            // Equipping costs no turn; the redraw refreshes the "E " marks and the weapon bonus.
            if (CheckItemListSelect ())
            {
                scene.MessageBoard.Text = GetItemListSelectItem().EquipAction();
                DisplayUpdate ();
            }
        }
        /// <summary>
        /// 「そうびをやめる」
        /// </summary>
        void ItemRemoveCommandAction ()
        {
            if (CheckItemListSelect ())
            {
                scene.MessageBoard.Text = GetItemListSelectItem().RemoveAction();
                DisplayUpdate ();
            }
        }

        /// <summary>
        /// アイテムが選択されたかチェック
        /// </summary>
        /// <returns></returns>
        bool CheckItemListSelect ()
        {
            return scene.ItemList.SelectedIndex != -1;
        }
        /// <summary>
        /// 選択されたアイテムを返す
        /// </summary>
        /// <returns></returns>
        ItemState GetItemListSelectItem ()
        {
            // Relies on list rows matching ItemState.List slots one to one, as ItemListUpdate
            // builds them.
            int selectIndex = scene.ItemList.SelectedIndex;
            return ItemState.List[selectIndex];
        }

        /// <summary>
        /// 対象の敵を選択して返す
        /// </summary>
        /// <returns></returns>
        CharacterState SelectTargetEnemy()
        {
            var enemies=CharacterState.EnemyArray;
            CharacterState targetEnemy = null;
            CharacterState player = CharacterState.Player;
            // When not confused, the first checked radio button among EnemyTargetSelect's children
            // selects the slot, matched to EnemyArray by index.
            if (player.Abnormal != CharacterState.AbnormalType.Confusion)
            {
                for (int i = 0; i < enemies.Count; i++)
                {//ターゲットになってる敵を探す
                    if ((scene.EnemyTargetSelect.Children[i] as RadioButton).IsChecked.Value)
                    {
                        targetEnemy = enemies[i];
                        break;
                    }
                }
            }
            else
            {
                //混乱しているからランダムで攻撃する
                int index = Program.Random.Next (0, enemies.Count);
                (scene.EnemyTargetSelect.Children[index] as RadioButton).IsChecked = true;
                // When confused, a random slot is chosen, empty slots included, and its radio
                // button is checked so the screen shows the pick.
                targetEnemy = enemies[index];
            }
            return targetEnemy;
        }


        /// <summary>
        /// 敵チェック
        /// </summary>
        /// <returns></returns>
        bool IsEnemyCheck ()
        {
            // Returns true as soon as one filled slot is found; this is the negation of the All
            // check in PlayerTurnEnd.
            bool check = false;
            var enemies = CharacterState.EnemyArray;
            for (int enemyCount = 0; enemyCount < enemies.Count; enemyCount++)
            {
                if (!enemies[enemyCount].IsNull)
                {
                    check = true;
                    break;
                }
            }
            return check;
        }

        /// <summary>
        /// フロア数に沿って複数の敵を出現させる
        /// </summary>
        void EncounterEnemies ()
        {
            var rand = Program.Random;
            var enemies = CharacterState.EnemyArray;
            int enemyNumber = rand.Next (0, 101);
            // The roll covers 0 to 100, 101 values: 0 to 69 gives 1 enemy, 70 to 93 gives 2, 94 to
            // 96 gives 3, and 97 to 100 gives 4.
            int floor = CharacterState.Player.FloorCount - 1;
            // 70% 1体
            // 24% 2体
            // 3% 3体
            // 3% 4体
            if (enemyNumber < 70) enemyNumber = 1;
            else if (enemyNumber < 94) enemyNumber = 2;
            else if (enemyNumber < 97) enemyNumber = 3;
            else enemyNumber = 4;

            // Floors beyond the encounter table reuse its last row.
            if (floor > EnemyEncouterData.Array.Length - 1)
                floor = EnemyEncouterData.Array.Length - 1;

            // Fills slots from the left, 0 up to the count minus 1, each with a random ID from the
            // floor's row. It is called only after IsEnemyCheck found no enemies, so no live enemy
            // is overwritten.
            for (int i = 0; i < enemyNumber; i++)
            {
                int id = EnemyEncouterData.Array[floor][rand.Next (0, EnemyEncouterData.Array[floor].Length)];
                enemies[i].Reset (CharacterState.CharacterType.Enemy, id);
            }
        }
    }
}
