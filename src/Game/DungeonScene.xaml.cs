/*
 * Declares the WPF canvas type for the game screen, whose members come from its XAML part, and
 * loads two embedded CSV resources from Program's assembly. EnemyData parses its fixed 54 rows
 * once, on first use of the type, into a read-only collection that CharacterState indexes by enemy
 * ID. EnemyEncouterData parses 40 rows into jagged integer arrays on first access to Array and
 * caches them.
 */
using System.Windows.Controls;

namespace Moe_Dun.Game {
	/// <summary>
	/// ゲーム画面のUIを担当
	/// </summary>
	public partial class DungeonScene : Canvas
	{
	}
	
	#region キャラクターデータ
	/// <summary>
	/// 敵データ
	/// </summary>
	sealed class EnemyData
	{
		#region フィールド
		/// <summary>
		/// データファイルの最大行数
		/// </summary>
		const int maxLength = 54;
		
		/// <summary>
		/// データファイルの名前
		/// </summary>
		const string fileName = "Moe_Dun.Game.内部リソース.敵データ.csv";
		#endregion
		
		#region Enum
		/// <summary>
		/// 敵データの名前
		/// 添字列挙体型
		/// </summary>
		internal enum EnemyName : int {
	  		/// <summary>
	  		/// The 54 members follow the order of the data rows, so each value 0..53 is also an
	  		/// index into Array.
	  		/// </summary>
	  		WeakestGirl, WeakGirl, CatEarGirl, SnowGirl, SpearUser, GhostGirl, Goblin, Turip, DecomposedGirl,
	  		BaseBallGirl, Magician, BowUser, DoubleGirl, Thirf, Lily, SnowLady, Sharman, SpearGirl, RobotGirl,
	  		Charmer, IdolGroup, Idol, Slime, SwordWoman, BigGirl, DevilGirl, Soldier, NoviceNinja, LadyFighter,
	  		MediumThirf, YankeeGirlLeader, YankeeGirl, BowSoldier, Wicked, Angel, SwordMaster, SpearSoldier,
	  		Founder, Witch, Haze, DecomposedLady, Ninja, MysteryWoman, LadyArmy, ItemUser, Hermit, BombGirl,
	  		VolunteerWoman, Mist, Priest, HighThirf, DoubleIdol, HatSharman, DevilQueen, 
		}
		#endregion
		
		#region プロパティ
		internal int ID {
			get;
			private set;
		}
		
		internal string Name {
			get;
			private set;
		}
		
		internal int HP {
			get;
			private set;
		}
		
		internal int Power {
			get;
			private set;
		}
		
		internal int EXP {
			get;
			private set;
		}
		
		internal int AttackCount {
			get;
			private set;
		}
		#endregion
		
		/// <summary>
		/// Private, so LoadData is the only place that creates instances.
		/// </summary>
		private EnemyData()
		{
		}
		
		#region 静的データ
		internal static readonly System.Collections.ObjectModel.ReadOnlyCollection<EnemyData> Array = LoadData();
		
		internal static System.Collections.ObjectModel.ReadOnlyCollection<EnemyData> LoadData()
		{
			EnemyData[] array = new EnemyData[maxLength];
			using (System.IO.Stream stream = typeof(Program).Assembly.GetManifestResourceStream(fileName)) {
				// Decodes the resource with Encoding.Default, the system default encoding.
				using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.Default)) {
					//ヘッダ読み飛ばし
					reader.ReadLine();
					
					//データ読み込み
					for (int i = 0; i < maxLength; i++) {
						EnemyData data = new EnemyData();
						// Reads exactly 54 rows after the header, with columns 0 ID, 2 name, 3 HP,
						// 4 power, 5 EXP and 6 attack count; column 1 is unused. A file with fewer
						// rows makes ReadLine return null, and Split then throws.
						string[] line = reader.ReadLine().Split(',');
						data.ID = int.Parse(line[0]);
						data.Name = line[2];
						data.HP = int.Parse(line[3]);
						data.Power = int.Parse(line[4]);
						data.EXP = int.Parse(line[5]);
						data.AttackCount = int.Parse(line[6]);
						array[i] = data;
					}
				}
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<EnemyData>(array);
		}
		#endregion
	}
	
	/// <summary>
	/// 敵出現データ
	/// </summary>
	static class EnemyEncouterData
	{
		#region フィールド
		/// <summary>
		/// データファィルの最大行数
		/// </summary>
		const int maxLength = 40;
		
		/// <summary>
		/// データファイルの名前
		/// </summary>
		const string fileName = "Moe_Dun.Game.内部リソース.敵出現データ.csv";
		
		static int[][] array;
		#endregion

		internal static int[][] Array {
    		get {
    			if (array == null) {
    				//データファイルの読み込み
    				int[][] array = null;
    				char[] splitWord = new char[]{','};
    				using (System.IO.Stream stream = typeof(Program).Assembly.GetManifestResourceStream(fileName)) {
    					using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.Default)) {
    						//ヘッダ部分の読み飛ばし
    						reader.ReadLine();
    						
    						//データ読み込み
    						array = new int[maxLength][];
    						for (int i = 0; i < maxLength; i++) {
    							// Empty cells are dropped and the first column is skipped, so row
    							// lengths vary, e.g. "3,0,2,5" becomes {0, 2, 5}.
    							string[] line = reader.ReadLine().Split(splitWord, System.StringSplitOptions.RemoveEmptyEntries);
    							array[i] = new int[line.Length-1];
    							for (int j = 0; j < array[i].Length; j++) {
    								array[i][j] = int.Parse(line[j+1]);
    							}
    						}
    					}
    				}
    				EnemyEncouterData.array = array;
    			}
    			// Outside the if block, array refers to the static field again.
    			return array;
    		}
    	}
	}
	#endregion
}
