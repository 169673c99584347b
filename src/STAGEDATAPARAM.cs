/*
 * Loads one stage's layout from a text resource into grids of 20 rows and lists the cells an NPC
 * can reach from its start. LoadingParam reads the file into a list of data lines and cuts it into
 * five blocks of 20 rows: background numbers, placement flags with the S and G markers, type-4
 * placement flags, and two walkability tables. Each walkability table is loaded into the private
 * RouteFlagList and used up by one depth-first search. RouteSearch fills RouteList and
 * MagicRouteSearch fills RouteMList, so each search must run right after its own table is loaded.
 * Because this is a struct, LoadingParam must be called on the stored variable, since a call on a
 * copy fills only the copy's fields.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

//	ステージ構造体
public struct STAGEDATAPARAM
{
	public	List<int>		BGNumList;				//	BG番号(20)
	public	List<bool>		SetPosFlagList;			//	NPC配置可能位置(336) 20*16+16
	public	List<bool>		SetPosType4List;		//	NPCタイプ４配置位置(320) 20*16
	public	Vector2			NPCStartPos;			//	NPC初期配置位置
	public	Vector2			NPCGoalPos;				//	NPCゴール配置位置
	/// <summary>
	/// Working grid for both searches, indexed y*16+x over 20 rows of 16 columns: a value above 0
	/// is a walkable cell not yet visited, and 0 is blocked or already visited; it is emptied
	/// before LoadingParam returns.
	/// </summary>
	private	List<int>		RouteFlagList;			//	ルート探査テーブル(320)	20*16
	public	List<Vector2>	RouteList;				//	NPCのゴール到達可能なルートリスト
	public	List<Vector2>	RouteMList;				//	NPCのゴール到達可能な魔法処理を含めたルートリスト

	//	ステージ配置パラメータの取得
	public void LoadingParam( string fileName )
	{
		// Only data lines land here, so the offsets 0, 20, 40, 60 and 80 used below count data
		// rows, not file lines; fewer than 100 data rows makes the indexing throw.
		List<string> TxtList = new List<string>();
		
		//	パラメータファイルの読み込み
        TextAsset textAsset = Resources.Load( fileName ) as TextAsset;
        // If the resource is missing, Resources.Load returns null and reading text throws a
        // NullReferenceException.
        StringReader reader = new StringReader( textAsset.text );
        string line = string.Empty;
        while( ( line = reader.ReadLine() ) != null )
		{
			// A line containing "// " anywhere is dropped whole, so a data row must not carry a
			// trailing comment or every later block shifts by one row.
			if ( line.IndexOf( "// ") == -1 )
			{
				line = line.Trim();
				if ( line != string.Empty && line != System.Environment.NewLine )
				{
					TxtList.Add( line );
				}
			}
		}
        reader.Dispose();
		
		//	BG_NUM
		BGNumList = new List<int>();
		for ( int y = 0 ; y < 20 ; y++ )
		{
			string[] tmpstr = TxtList[y].Split(',');
			// Empty tokens, such as the one after a trailing comma, are skipped, so a row may end
			// with a comma.
			for ( int x = 0 ; x < tmpstr.Length ; x ++ )
			{
				string tmpstr2 = tmpstr[x].Trim();
				if ( tmpstr2 != string.Empty && tmpstr2 != System.Environment.NewLine )
				{
					BGNumList.Add( int.Parse( tmpstr2 ) );
				}
			}
		}
	
		//	NPC配置禁止位置
		SetPosFlagList = new List<bool>();
		for ( int y = 0 ; y < 20 ; y++ )
		{
			// x is the token's position in the row, so an S as the fourth token of data row 22
			// gives NPCStartPos (3, 2); if S or G is absent the position keeps its previous value,
			// (0, 0) in a fresh struct, and if repeated the last one wins.
			string[] tmpstr = TxtList[20+y].Split(',');
			for ( int x = 0 ; x < tmpstr.Length ; x ++ )
			{
				string tmpstr2 = tmpstr[x].Trim();
				// Only "*" and "-" give true; S, G and every other non-empty token give false.
				if ( tmpstr2=="*" || tmpstr2=="-" )
				{
					SetPosFlagList.Add( true );
				}
				else if ( tmpstr2=="S" )
				{
					NPCStartPos = new Vector2( x, y );
					SetPosFlagList.Add( false );
				}
				else if ( tmpstr2=="G" )
				{
					NPCGoalPos = new Vector2( x, y );
					SetPosFlagList.Add( false );
				}
				else if ( tmpstr2 != string.Empty && tmpstr2 != System.Environment.NewLine && tmpstr2!="*" )
				{
					SetPosFlagList.Add( false );
				}
			}
		}

		//	NPCタイプ4禁止位置
		SetPosType4List = new List<bool>();
		for ( int y = 0 ; y < 20 ; y++ )
		{
			string[] tmpstr = TxtList[40+y].Split(',');
			for ( int x = 0 ; x < tmpstr.Length ; x ++ )
			{
				string tmpstr2 = tmpstr[x].Trim();
				if ( tmpstr2=="*" || tmpstr2=="-" )
				{
					SetPosType4List.Add( true );
				}
				else if ( tmpstr2 != string.Empty && tmpstr2 != System.Environment.NewLine && tmpstr2!="*" )
				{
					SetPosType4List.Add( false );
				}
			}
		}
		
		//	ルート探査用テーブルを初期化する
		RouteFlagList = new List<int>();
		for ( int y = 0 ; y < 20 ; y++ )
		{
			// Each of these 20 rows must yield exactly 16 values, or y*16+x no longer points at
			// the intended cell.
			string[] tmpstr = TxtList[60+y].Split(',');
			for ( int x = 0 ; x < tmpstr.Length ; x ++ )
			{
				if ( tmpstr[x] != string.Empty && tmpstr[x] != System.Environment.NewLine  )
				{
					RouteFlagList.Add( int.Parse( tmpstr[x] ) );
				}
			}
		}
		
		//	NPC移動可能なルートのリストを作成する
		RouteSearch( NPCStartPos, new Vector2( -1, -1 ) );
		
		//	ルート探査用テーブルを初期化する
		RouteFlagList.Clear();
		// RouteSearch has zeroed every cell it reached, so the second table is read fresh; here
		// "*" becomes 1, walkable for MagicRouteSearch, and any other non-empty token 0.
		RouteFlagList = new List<int>();
		for ( int y = 0 ; y < 20 ; y++ )
		{
			string[] tmpstr = TxtList[80+y].Split(',');
			for ( int x = 0 ; x < tmpstr.Length ; x ++ )
			{
				string tmpstr2 = tmpstr[x].Trim();
				//	ヒーローがルート妨害の存在する可能性
				if ( tmpstr2 == "*" )
				{
					RouteFlagList.Add( 1 );
				}
				//	ヒーローの妨害できないルート地点
				else if ( tmpstr2 != string.Empty && tmpstr2 != System.Environment.NewLine && tmpstr2!="*" )
				{
					RouteFlagList.Add( 0 );
				}
			}
		}
		
		//	NPC移動可能なルートのリストを作成する(ヒーロー存在時の検索)
		MagicRouteSearch( NPCStartPos, new Vector2( -1, -1 ) );
		
		//	ルート探査用テーブルを開放する
		RouteFlagList.Clear();
	}

	//	NPCがgoalまで移動可能なルートを探査する
	public void RouteSearch( Vector2 v2Route, Vector2 v2Next )
	{
		// Depth-first flood fill: v2Route is the cell just left and v2Next the cell to expand, and
		// the pair (-1, -1) starts a new search at v2Route after emptying RouteList.
		Vector2 v2Parent = Vector2.zero;
		Vector2 v2Distination = Vector2.zero;
		
		if ( v2Next.x==-1 && v2Next.y==-1 )
		{
			//	リストを初期化する
			if ( RouteList == null )
			{
				RouteList = new List<Vector2>();
			}
			else if ( RouteList.Count > 0 )
			{
				RouteList.Clear();
			}
		
			//	スタート地点
			v2Parent = v2Route;
			// On the first call v2Route is the start itself, so the came-from test below never
			// matches a real neighbour.
			v2Distination = v2Route;
		}
		else
		{
			v2Parent = v2Next;
			v2Distination = v2Route;
		}
		
		//	探査済みにする(通路がループしていても同じ地点は一度だけ)
		RouteFlagList[ (int)(v2Parent.y*16+v2Parent.x) ] = 0;
		
		//-----------------------------------------
		//	上
		if ( v2Parent.y-1 >= 0 && v2Parent.y-1 < 20 )
		{
			// The current cell was zeroed on entry, and a neighbour is appended and recursed into
			// at once, which zeroes it before any other test, so each cell is listed at most once;
			// the start is zeroed but never listed. Neighbours are tried up, down, left, right
			// within rows 0 to 19 and columns 0 to 15, e.g. from (3, 5) up is (3, 4) at index
			// 4*16+3 = 67.
			v2Distination = v2Parent;
			v2Distination.y--;
			
			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				// Cells are listed in visit order; NPCGoalPos is never consulted, so the list
				// holds every walkable cell connected to the start, and recursion depth grows with
				// the number of those cells.
				RouteList.Add( v2Distination );
				RouteSearch( v2Parent, v2Distination );
			}
		}
		
		//-----------------------------------------
		//	下
		if ( v2Parent.y+1 >= 0 && v2Parent.y+1 < 20 )
		{
			v2Distination = v2Parent;
			v2Distination.y++;

			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				RouteList.Add( v2Distination );
				RouteSearch( v2Parent, v2Distination );
			}
		}

		//-----------------------------------------
		//	左
		if ( v2Parent.x-1 >= 0 && v2Parent.x-1 < 16 )
		{
			v2Distination = v2Parent;
			v2Distination.x--;

			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				RouteList.Add( v2Distination );
				RouteSearch( v2Parent, v2Distination );
			}
		}

		//-----------------------------------------
		//	右
		if ( v2Parent.x+1 >= 0 && v2Parent.x+1 < 16 )
		{
			v2Distination = v2Parent;
			v2Distination.x++;

			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				RouteList.Add( v2Distination );
				RouteSearch( v2Parent, v2Distination );
			}
		}
	}
	
	//-----------------------------------------
	//	
	//	ヒーロー設置に戦いを挑むルートを検索する
	//	
	//-----------------------------------------
	
	//	NPCがgoalまで移動可能なルートを探査する
	public void MagicRouteSearch( Vector2 v2Route, Vector2 v2Next )
	{
		// Same flood fill as RouteSearch, but it fills RouteMList and reads whatever table
		// RouteFlagList holds, which LoadingParam loads from the "*" block just before calling it.
		Vector2 v2Parent = Vector2.zero;
		Vector2 v2Distination = Vector2.zero;
		
		if ( v2Next.x==-1 && v2Next.y==-1 )
		{
			//	リストを初期化する
			if ( RouteMList == null )
			{
				RouteMList = new List<Vector2>();
			}
			else if ( RouteMList.Count > 0 )
			{
				RouteMList.Clear();
			}
		
			//	スタート地点
			v2Parent = v2Route;
			v2Distination = v2Route;
		}
		else
		{
			v2Parent = v2Next;
			v2Distination = v2Route;
		}
		
		//	探査済みにする(通路がループしていても同じ地点は一度だけ)
		RouteFlagList[ (int)(v2Parent.y*16+v2Parent.x) ] = 0;
		
		//-----------------------------------------
		//	上
		if ( v2Parent.y-1 >= 0 && v2Parent.y-1 < 20 )
		{
			v2Distination = v2Parent;
			v2Distination.y--;
			
			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				// As in RouteSearch, the visited mark set on entry keeps each cell to one entry in
				// RouteMList.
				RouteMList.Add( v2Distination );
				MagicRouteSearch( v2Parent, v2Distination );
			}
		}
		
		//-----------------------------------------
		//	下
		if ( v2Parent.y+1 >= 0 && v2Parent.y+1 < 20 )
		{
			v2Distination = v2Parent;
			v2Distination.y++;

			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				RouteMList.Add( v2Distination );
				MagicRouteSearch( v2Parent, v2Distination );
			}
		}

		//-----------------------------------------
		//	左
		if ( v2Parent.x-1 >= 0 && v2Parent.x-1 < 16 )
		{
			v2Distination = v2Parent;
			v2Distination.x--;

			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				RouteMList.Add( v2Distination );
				MagicRouteSearch( v2Parent, v2Distination );
			}
		}

		//-----------------------------------------
		//	右
		if ( v2Parent.x+1 >= 0 && v2Parent.x+1 < 16 )
		{
			v2Distination = v2Parent;
			v2Distination.x++;

			//	親位置以外
			if ( v2Distination.x==v2Route.x && v2Distination.y==v2Route.y )
				;
			//	通行可能
			else if ( RouteFlagList[ (int)(v2Distination.y*16+v2Distination.x) ] > 0 )
			{
				RouteMList.Add( v2Distination );
				MagicRouteSearch( v2Parent, v2Distination );
			}
		}
	}
}
