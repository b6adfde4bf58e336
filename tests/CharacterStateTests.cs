/*
 * Checks the reward for defeating an enemy, using the shared Player and EnemyArray state that
 * SaveDataTests.NewGame resets. Defeat brings an enemy's HP down and passes the enemy to
 * Player.DefeatChara. The test then checks the returned message, the player's EXP, level and
 * stats, and that the enemy slot is cleared, over two kills in order.
 */
using Xunit;

namespace Moe_Dun.Game
{
    /// <summary>
    /// 攻撃で敵を倒したときの経験値とレベルアップ
    /// </summary>
    public class CharacterStateTests
    {
        /// <summary>
        /// ActionList.AttackCommandAction と同じく、HPが0になった敵を倒す
        /// </summary>
        static string Defeat(CharacterState enemy)
        {
            // Subtracting MaxHP brings a full-HP enemy to zero or below, which IsDead must report
            // before DefeatChara is called.
            enemy.NowHP -= enemy.MaxHP;
            Assert.True(enemy.IsDead);
            return CharacterState.Player.DefeatChara(enemy);
        }

        [Fact]
        public void DefeatedEnemyGivesExpAndLevelUpOnceExpReachesNext()
        {
            SaveDataTests.NewGame();
            CharacterState player = CharacterState.Player;
            CharacterState enemy = CharacterState.EnemyArray[0];

            enemy.Reset(CharacterState.CharacterType.Enemy, (int)EnemyData.EnemyName.Goblin);
            int exp = enemy.EXP;
            string message = Defeat(enemy);
            Assert.Contains("を倒した", message);
            Assert.DoesNotContain("レベルが上がった", message);
            Assert.Equal(exp, player.EXP);
            Assert.Equal(1, player.LV);
            Assert.True(enemy.IsNull);

            enemy.Reset(CharacterState.CharacterType.Enemy, (int)EnemyData.EnemyName.Goblin);
            // Setting EXP to Next minus the goblin's reward makes this kill reach Next exactly, so
            // the level rises to 2 and EXP is left at 0.
            player.EXP = player.Next - enemy.EXP;
            message = Defeat(enemy);
            Assert.Contains("レベルが上がった", message);
            Assert.Equal(2, player.LV);
            Assert.Equal(0, player.EXP);
            Assert.InRange(player.MaxHP, 24, 28);
            Assert.InRange(player.Power, 7, 8);
            Assert.True(enemy.IsNull);

            //プレイヤー自身は倒れずHPが1になる
            Assert.Equal("あなたのHPが1になってしまった", player.DefeatChara(player));
            Assert.Equal(1, player.RealHP);
        }
    }
}
