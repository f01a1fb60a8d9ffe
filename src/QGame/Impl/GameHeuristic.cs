/*
 * Holds an on/off flag and computes position weights from the marks on every layer of a
 * PlayBoards. The weight methods do not read the flag.
 */
using UnityEngine;

using QGame.Const;
using QGame.Interfaces;

namespace QGame.Impl
{	
	public class GameHeuristic 
	{
		//! Flag for activating heuristic
		private bool is_active;
		
		public GameHeuristic() 
		{
			this.is_active = false;
		}
		
		public void Activate() 
		{
			this.is_active = true;
		}
		
		public void Deactivate() 
		{
			this.is_active = false;
		}
		
		public bool isActiveHeuristic() 
		{
			return this.is_active;	
		}

		/// <summary>
		/// Linear in cubes_cnt_, and id_ has no effect on the result.
		/// </summary>
		public int WeightSimpleCubes(PlayerId id_,int cubes_cnt_) 
		{
			return (int)GameConst.WEIGHT_CUBE_MULTIPLIER*cubes_cnt_;
		}
		
		/// <summary>
		/// On each layer, every corner held by id_ adds 1 unless at least two of its three
		/// neighbours hold the opponent. The three neighbours are the two along the edges and the
		/// diagonal. For example, [0,0] owned with the opponent on [0,1] and [1,1] gives corner 2
		/// and no point.
		/// </summary>
		public int WeightCornerCubes(PlayerId id_,PlayBoards boards_) 
		{
			byte player_id_ = (byte)id_;
			byte enemy_id_ = (byte)PlayerPosition.OppositePlayer(id_);
			int y_corner = 4;
			int x_corner = 4; 
			int bonity = 0;
			
			for(int l = 0; l < PlayBoards.layer_max; l++) {
				PlayBoard brd = boards_.getPlayBoardForLayer(l);
				if(brd[0,0] == player_id_) {
					int corner = brd[0,1] == enemy_id_ ? 1 : 0;
					corner += brd[1,0] == enemy_id_ ? 1 : 0;
					corner += brd[1,1] == enemy_id_ ? 1 : 0;
					if(corner < 2)
						bonity++;
				}
				if(brd[0,y_corner] == player_id_) {
					int corner = brd[0,y_corner-1] == enemy_id_ ? 1 : 0;
					corner += brd[1,y_corner] == enemy_id_ ? 1 : 0;
					corner += brd[1,y_corner-1] == enemy_id_ ? 1 : 0;
					if(corner < 2)
						bonity++;
				}
				if(brd[x_corner,0] == player_id_) {
					int corner = brd[x_corner-1,0] == enemy_id_ ? 1 : 0;
					corner += brd[x_corner,1] == enemy_id_ ? 1 : 0;
					corner += brd[x_corner-1,1] == enemy_id_ ? 1 : 0;
					if(corner < 2)
						bonity++;
				}
				if(brd[x_corner,y_corner] == player_id_) {
					int corner = brd[x_corner,y_corner-1] == enemy_id_ ? 1 : 0;
					corner += brd[x_corner-1,y_corner] == enemy_id_ ? 1 : 0;
					corner += brd[x_corner-1,y_corner-1] == enemy_id_ ? 1 : 0;
					if(corner < 2)
						bonity++;
				}		
			}
			return bonity;
		}
		
		/// <summary>
		/// Checks the 2x2 block of rows and columns 2 and 3 on each layer. [3,3] held by id_ adds
		/// WEIGHT_CENTRAL_CUBE, and each of the other three cells adds 1. Holding [2,2] and [3,3]
		/// on one layer therefore gives 1 plus WEIGHT_CENTRAL_CUBE.
		/// </summary>
		public int WeightCentralCubes(PlayerId id_,PlayBoards boards_) 
		{
			byte player_id_ = (byte)id_;
			int x_centr = 3;
			int y_centr = 3;
			int bonity = 0;
			
			for(int l = 0; l < PlayBoards.layer_max; l++) {
				PlayBoard brd = boards_.getPlayBoardForLayer(l);
				for(int r = x_centr-1; r < x_centr+1; r++) {
					for(int d = y_centr-1; d < y_centr+1; d++) {
						if(brd[r,d] == player_id_) {
							if(r == x_centr && d == y_centr)
								bonity+=(int)GameConst.WEIGHT_CENTRAL_CUBE;
							else
								bonity++;
						}
					}
				}
			}
			return bonity;
		}
		
		/// <summary>
		/// Scores 4 for each face whose centre cell [2,2] is held by id_, at most 24.
		/// </summary>
		public int WeightCentralCube(PlayerId id_,PlayBoards boards_) 
		{
			byte player_id_ = (byte)id_;
			int x_centr = 2;
			int y_centr = 2;
			int bonity = 0;
			
			for(int l = 0; l < PlayBoards.layer_max; l++) {
				PlayBoard brd = boards_.getPlayBoardForLayer(l);
				bonity += brd[x_centr,y_centr] ==  player_id_ ? (int)GameConst.WEIGHT_CENTRAL_CUBE : 0;
			}
			return bonity;
		}
	}
}
