/*
 * Finds paths with A* on a 400×400 byte grid that spans world coordinates -5000 to 5000 in 25-unit
 * cells. addBaroCcupy stamps obstacle rectangles into R. FindWays converts two world points to
 * cells, runs FindWay with the shared Open_List and Close_List, and maps the cells back to world
 * centres. One instance holds the grid and lists for every caller, so the lists must be emptied by
 * clear before each search; FindWays and FindWays1 do this. FindWays1 runs the search as a
 * coroutine, one expansion per frame, for display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FindWayUtil
{
	public int PX = 100 / 4;


	private static FindWayUtil mInstance;
	public static FindWayUtil GetInstance()
	{
		if(mInstance == null)
		{
			mInstance = new FindWayUtil();
		}
		return mInstance;
	}


	//用byte  能有效  减少堆内存 计算的产生
	byte[,] R = new byte[400, 400];

	public void init()
	{
		for (int i = 0; i < 400; i++)
		{
			for (int j = 0; j < 400; j++)
			{
				R[i, j] = 0;
			}
		}
	}

	/// <summary>
	/// Sets to 1 every cell touched by the rectangle centred at (x, y), l wide and h high; R is
	/// indexed [column, row]. A right or bottom edge that falls exactly on a cell border is nudged
	/// inward, so x from 0 to 50 covers columns 200 to 201, not 202. Indexes outside 0 to 399
	/// throw.
	/// </summary>
	public void addBaroCcupy(float x, float y, float l, float h)
	{
		int x1 = getLeftX(x - l / 2);
		int x2 = getRightX(x + l / 2);
		int y1 = getUpY(y + h / 2);
		int y2 = getDownY(y - h / 2);
		for (int i = x1; i <= x2; i++)
		{
			for (int j = y1; j <= y2; j++)
			{
				R[i, j] = 1;
			}
		}
	}




	// 存放待考察节点的列表
	Dictionary<string, Point> Open_List = new Dictionary<string, Point>();
	// 存放已考察的节点
	Dictionary<string, Point> Close_List = new Dictionary<string, Point>();

	/// <summary>
	/// The comparison is strict, so on a tie the first node met is kept; null means the open list
	/// is empty.
	/// </summary>
	private Point GetMinFFromOpenList()
	{
		Point P_F = null;
		foreach (Point p in Open_List.Values)
		{
			if (P_F == null || (P_F.G + P_F.H) > (p.G + p.H))
			{
				P_F = p;
			}
		}
		return P_F;
	}

	private bool IsBar(Point p, byte[,] map)
	{
		if (map[p.y, p.x] == 0) // == 0 障碍物
		{
			return true;
		}
		return false;
	}

	private bool IsInCloseList(int x, int y)
	{
		if (Close_List.ContainsKey(x + "_" + y))
			return true;
		return false;
	}

	private Point GetPointFromCloseList(int x, int y)
	{
		if (Close_List.ContainsKey(x + "_" + y))
		{
			return Close_List[x + "_" + y];
		}
		return null;
	}

	private bool IsInOpenList(int x, int y)
	{
		if (Open_List.ContainsKey(x + "_" + y))
			return true;
		return false;
	}

	private Point GetPointFromOpenList(int x, int y)
	{
		if (Open_List.ContainsKey(x + "_" + y))
		{
			return Open_List[x + "_" + y];
		}
		return null;
	}

	/// <summary>
	/// Each straight step adds 10 and each diagonal adds 14, about 10·√2, on top of the father's G.
	/// </summary>
	private int GetG(Point p)
	{
		if (p.father == null)
		{ // 如果pi没有父节点（目前就在开始节点位置）
			return 0;
		}
		if (p.x == p.father.x || p.y == p.father.y)
		{  // 如果pi是父节点的上下左右节点
			return ((p.father.G) + 10);

		}
		else //pi是父节点斜方向节点
		{
			return ((p.father.G) + 14);

		}
	}

	/// <summary>
	/// From (2,3) to (5,7) this gives (3 + 4) × 15 = 105; weighting it above the 10-per-step cost
	/// pulls the search toward the goal.
	/// </summary>
	private int GetH(Point p, Point pb)
	{
		// 曼哈顿法 
		int length = Math.Abs(p.x - pb.x) + Math.Abs(p.y - pb.y);
		return length * 15;
	}

	/// <summary>
	/// Each result is stored before the results are combined, so all eight neighbours are processed
	/// even though &amp;&amp; would stop early.
	/// </summary>
	private bool CheckP8(Point p0, byte[,] map, Point pa, Point pb)
	{

		bool result1 = Check(p0.x - 1, p0.y, p0, map, pa, pb);
		bool result2 = Check(p0.x + 1, p0.y, p0, map, pa, pb);
		bool result3 = Check(p0.x - 1, p0.y - 1, p0, map, pa, pb);
		bool result4 = Check(p0.x + 1, p0.y + 1, p0, map, pa, pb);
		bool result5 = Check(p0.x, p0.y - 1, p0, map, pa, pb);
		bool result6 = Check(p0.x, p0.y + 1, p0, map, pa, pb);
		bool result7 = Check(p0.x + 1, p0.y - 1, p0, map, pa, pb);
		bool result8 = Check(p0.x - 1, p0.y + 1, p0, map, pa, pb);
		if (result1 && result2 && result3 && result4 && result5 && result6 && result7 && result8)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Off-grid cells, p0 itself, blocked (1) cells and closed cells are skipped. An open cell is
	/// re-parented to p0 when that lowers its G, e.g. an old G of 34 against p0.G 10 + 14 = 24. Any
	/// other cell is opened with father p0 and H measured toward pb. Diagonals are opened even when
	/// both cells beside them are blocked.
	/// </summary>
	private bool Check(int xt, int yt, Point p0, byte[,] map, Point pa, Point pb)
	{

		if (xt < 0 || xt >= 400 || yt < 0 || yt >= 400)
			return true;
		if (xt == p0.x && yt == p0.y) // 相等 //跳过自身
			return true;
		if (map[xt, yt] == 1) // == 1 障碍物
			return true;
		if (IsInCloseList(xt, yt))
			return true;

		if (IsInOpenList(xt, yt))
		{
			Point pt = GetPointFromOpenList(xt, yt);
			int tempG = 0;
			if (p0.x == pt.x || p0.y == pt.y)
			{
				tempG = (p0.G + 10);
			}
			else
			{
				tempG = (p0.G + 14);
			}
			if (tempG < pt.G)
			{
				Open_List.Remove(pt.x + "_" + pt.y);
				pt.father = p0;
				pt.G = tempG;
				Open_List.Add(pt.x + "_" + pt.y, pt);
			}
		}
		else
		{
			Point pt = new Point();
			pt.x = xt;
			pt.y = yt;
			pt.father = p0;
			pt.G = GetG(pt);
			pt.H = GetH(pt, pb);
			Open_List.Add(pt.x + "_" + pt.y, pt);
		}

		return false;
	}

	/// <summary>
	/// The lists must be empty, or adding pa under an existing key makes Dictionary.Add throw. A
	/// blocked goal or start is swapped for getValuePoint's cell, and the result is empty if none
	/// exists. The result runs from the goal's father back to the start, with the goal left out:
	/// for S → A → B → G it is [B, A, S]. If pa equals pb the list is empty.
	/// </summary>
	public List<Point> FindWay(Point pa, Point pb)
	{
		List<Point> listP = new List<Point>();

		if (R[pb.x, pb.y] == 1)
		{
			pb = getValuePoint(pb);
			if (pb == null)
			{
				return listP;
			}
		}
		if (R[pa.x, pa.y] == 1)
		{
			pa = getValuePoint(pa);
			if (pa == null)
			{
				return listP;
			}
		}

		Open_List.Add(pa.x + "_" + pa.y, pa);

		int count = 0;
		int countL = 0;
		// The loop ends once the goal is opened, before it is expanded, so its father is the first
		// cell that reached it. If the open list runs empty the loop breaks, and the goal lookup
		// below returns the empty list.
		while (!IsInOpenList(pb.x, pb.y))
		{
			countL = count;
			count++;
			if (Open_List.Count == 0)
				break;
			Point p0 = GetMinFFromOpenList();

			if (p0 == null)
			{
				return listP;
			}
			Open_List.Remove(p0.x + "_" + p0.y);
			Close_List.Add(p0.x + "_" + p0.y, p0);



			bool result = CheckP8(p0, R, pa, pb);
		}

		{
			Point pn = GetPointFromOpenList(pb.x, pb.y);
			if (pn == null)
			{
				return listP;
			}
			while (pn.father != null)
			{
				pn = pn.father;
				listP.Add(pn);
			}
		}
		//后段代码用于返回两点间路径
		return listP;
	}

	/// <summary>
	/// dc keeps the first cell found for each distance, scanning from the lowest x. For a blocked
	/// (10,10) with free cells (9,10) and (11,10), both at 15, it returns (9,10). The h &gt; 0 test
	/// leaves pb out, and null means the 11×11 window has no free cell.
	/// </summary>
	private Point getValuePoint(Point pb)
	{
		//自动选择 获取该点附近无障碍物的点
		List<int> list = new List<int> { };
		Dictionary<int, Point> dc = new Dictionary<int, Point>();
		for (int i = -5; i <= 5; i++)
		{
			for (int j = -5; j <= 5; j++)
			{
				if (pb.x + i < 0 || pb.x + i >= 400 || pb.y + j < 0 || pb.y + j >= 400)
				{
					continue;
				}
				if (R[pb.x + i, pb.y + j] == 1)
				{
					continue;
				}
				Point p = new Point(pb.x + i, pb.y + j);
				int h = GetH(pb, p);
				if (h > 0)
				{
					list.Add(h);
				}
				if (!dc.ContainsKey(h))
				{
					dc.Add(h, p);
				}
			}
		}
		list.Sort();
		if (list.Count < 1)
		{
			return null;
		}
		Point p1 = dc[list[0]];
		return p1;
	}

	/// <summary>
	/// Reversing puts the start cell first; the goal's cell is not included.
	/// </summary>
	public List<Vector3> FindWays(Vector3 a, Vector3 b)
	{
		clear();
		List<Vector3> lv = new List<Vector3>();
		List<Point> listP = FindWay(getPoint(a), getPoint(b));
		for (int i = 0; i < listP.Count; i++)
		{
			Vector3 v3 = getPoint(listP[i]);
			lv.Add(v3);
		}
		lv.Reverse();
		return lv;
	}


	public System.Collections.IEnumerator FindWays1(Vector3 a, Vector3 b)
	{
		clear();
		List<Vector3> listv = new List<Vector3>();
		yield return SceneManage.GetInstance().StartCoroutine(FindWay1(getPoint(a), getPoint(b)));
		yield return 1;
	}

	/// <summary>
	/// Unlike FindWay, a blocked start or goal only logs and stops, and no path is traced. Start,
	/// goal and each expanded cell go as world positions to m_MapManage.CreateMap0, and yield
	/// return 1 resumes on the next frame.
	/// </summary>
	public System.Collections.IEnumerator FindWay1(Point pa, Point pb)
	{
		List<Point> listP = new List<Point>();
		Open_List.Add(pa.x + "_" + pa.y, pa);

		if (R[pb.x, pb.y] == 1)
		{
			Debug.Log("终点在障碍物里");
			yield break;
		}
		if (R[pa.x, pa.y] == 1)
		{
			Debug.Log("起点在障碍物里");
			yield break;
		}
		SceneManage.GetInstance().m_MapManage.CreateMap0(new Vector2(getPoint(pa).x, getPoint(pa).y));
		SceneManage.GetInstance().m_MapManage.CreateMap0(new Vector2(getPoint(pb).x, getPoint(pb).y));


		int count = 0;
		while (!IsInOpenList(pb.x, pb.y))
		{
			count++;
			if (Open_List.Count == 0)
				yield break;
			Point p0 = GetMinFFromOpenList();
			if (p0 == null)
			{
				yield break;
			}
			Open_List.Remove(p0.x + "_" + p0.y);
			Close_List.Add(p0.x + "_" + p0.y, p0);

			bool result = CheckP8(p0, R, pa, pb);
			SceneManage.GetInstance().m_MapManage.CreateMap0(new Vector2(getPoint(p0).x, getPoint(p0).y));
			yield return 1;
		}

		if (IsInOpenList(pb.x, pb.y))
		{
			yield break;
		}

	}
	public List<BlockRoute> barlist = new List<BlockRoute>();
	/// <summary>
	/// Lists only the border cells, mapped as in addBaroCcupy, without touching R: full top and
	/// bottom rows, then the side columns for the rows strictly between. Columns 10–12 by rows 5–7
	/// give 6 + 2 = 8 cells. Entries are appended to barlist, which is returned, so earlier
	/// rectangles stay in it.
	/// </summary>
	public List<BlockRoute> getBaroCcupy(float x, float y, float l, float h)
	{
		int x1 = getLeftX(x - l / 2);
		int x2 = getRightX(x + l / 2);
		int y1 = getUpY(y + h / 2);
		int y2 = getDownY(y - h / 2);



		for (int i = x1; i <= x2; i++)
		{
			BlockRoute br = new BlockRoute();
			br.x = i;
			br.y = y1;
			br.Block_ID = br.x + "_" + br.y;
			br.isObstacle = true;
			br.isWalk = false;
			br.parent = null;
			barlist.Add(br);

			BlockRoute br1 = new BlockRoute();
			br1.x = i;
			br1.y = y2;
			br1.Block_ID = br1.x + "_" + br1.y;
			br1.isObstacle = true;
			br1.isWalk = false;
			br1.parent = null;
			barlist.Add(br1);
		}

		for (int j = y1 + 1; j <= y2 - 1; j++)
		{
			BlockRoute br = new BlockRoute();
			br.x = x1;
			br.y = j;
			br.Block_ID = br.x + "_" + br.y;
			br.isObstacle = true;
			br.isWalk = false;
			br.parent = null;
			barlist.Add(br);
			BlockRoute br1 = new BlockRoute();
			br1.x = x2;
			br1.y = j;
			br1.Block_ID = br1.x + "_" + br1.y;
			br1.isObstacle = true;
			br1.isWalk = false;
			br1.parent = null;
			barlist.Add(br1);
		}
		return barlist;
	}

	/// <summary>
	/// loff / PX is integer 200, the index of world 0, so x = -5000 maps to column 0.
	/// </summary>
	const int loff = 5000;
	private int getLeftX(float x)
	{
		x = x / PX + loff / PX;
		return (int)x;
	}

	private int getRightX(float x)
	{
		if (x % PX == 0)
		{
			x = (float)(x - 0.1);
		}
		x = x / PX + loff / PX;
		return (int)x;
	}

	/// <summary>
	/// Rows grow as y falls: y = 5000 gives row 0, and y = 12 gives -(int)(-199.52) = 199 because
	/// the cast truncates toward zero.
	/// </summary>
	private int getUpY(float x)
	{
		x = x / PX - loff / PX;
		return -(int)x;
	}

	private int getDownY(float x)
	{
		if (x % PX == 0)
		{
			x = (float)(x + 0.1);
		}
		x = x / PX - loff / PX;
		return -(int)x;
	}



	public BlockRoute getPoint(float x, float y)
	{
		BlockRoute re = new BlockRoute();
		re.x = getLeftX(x);
		re.y = getUpY(y);
		re.Block_ID = re.x + "_" + re.y;
		re.isObstacle = false;
		re.isWalk = false;
		re.parent = null;
		return re;
	}
	/// <summary>
	/// PX / 2 is integer 12, so column 200 has centre x 12 and row 200 has centre y -12.
	/// </summary>
	public Vector3 getPoint(BlockRoute r)
	{
		float x = r.x * PX + PX / 2 - loff;
		float y = loff - r.y * PX - PX / 2;
		return new Vector3(x, y, 0);
	}

	public Vector3 getPoint(Point r)
	{
		float x = r.x * PX + PX / 2 - loff;
		float y = loff - r.y * PX - PX / 2;
		return new Vector3(x, y, 0);
	}


	public Point getPoint(Vector3 b)
	{
		return new Point()
		{
			x = getLeftX(b.x),
			y = getUpY(b.y),
		};
	}


	public List<Vector3> getLine(List<BlockRoute> blit)
	{
		List<Vector3> las = new List<Vector3>();
		for (int i = 0; i < blit.Count; i++)
		{
			Vector3 v3 = getPoint(blit[i]);
			las.Add(v3);
		}

		return las;
	}


	public List<Vector2> getBarList()
	{
		List<Vector2> lv = new List<Vector2>();
		for (int i = 0; i < 400; i++)
		{
			for (int j = 0; j < 400; j++)
			{
				if (R[i, j] == 1)
				{
					float x = i * PX + PX / 2 - loff;
					float y = loff - j * PX - PX / 2;
					lv.Add(new Vector2(x, y));
				}
			}
		}
		return lv;
	}
	/// <summary>
	/// 搜索路径之后  清掉开放列表和闭塞列表  不然方法无法重用
	/// </summary>
	void clear()
	{
		Open_List.Clear();
		Close_List.Clear();
	}

	/// <summary>
	/// 截取路径  
	/// </summary>
	/// <param name="s">起始位置</param>
	/// <param name="e">停止位置</param>
	/// <param name="list">路线</param>
	/// <returns></returns>
	public List<Vector3> CutRoad(Vector3 s, Vector3 e, List<Vector3> list)
	{
		// Both ends are found by first occurrence with exact equality. When s follows e the slice
		// is reversed, e.g. [A, B, C, D] with s = C and e = A gives [C, B, A]. If either end is
		// missing the result is empty.
		List<Vector3> re = new List<Vector3>();
		if (list.Contains(s) && list.Contains(e))
		{
			int x = list.IndexOf(s);
			int y = list.IndexOf(e);
			if (x < y)
			{
				for (int i = x; i <= y; i++)
				{
					re.Add(list[i]);
				}
			}
			else
			{
				for (int i = x; i >= y; i--)
				{
					re.Add(list[i]);
				}
			}
		}
		return re;
	}
}
/// <summary>
/// father links each node to the one it was reached from; FindWay follows these links to rebuild
/// the path.
/// </summary>
public class Point
{
	public int y;
	public int x;
	public int G;
	public int H;
	public Point father;

	public Point()
	{
	}
	public Point(int x0, int y0)
	{
		this.x = x0;
		this.y = y0;
	}

	public Point(int x0, int y0, int G0, int H0, Point F)
	{
		this.x = x0;
		this.y = y0;
		this.G = G0;
		this.H = H0;
		father = F;
	}
}
