using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QGame.Const;




namespace QGame.Impl
{
    /// <summary>
    /// Score of one player: a count of entites for each size from 1 to entite_max_size, plus the
    /// number of filled cubes. Players are ordered by OverallRate.
    /// </summary>
    public class PlayerRate : IEquatable<PlayerRate>, IComparable<PlayerRate>, ICloneable
    {
        // ------------- [ Public part ] -------------- //

        // Constructor
        public  PlayerRate()
        {
            id = PlayerId.PLAYER_NONE;
            entite_max_size = 0;
            mark_count = 0;
            results = new List<BoardEntite>();
            allocateResults();
        }

        // Constructor
        public PlayerRate(PlayerId id_, int entite_max_size_)
        {
            this.id = id_;
            this.entite_max_size = entite_max_size_;
            this.mark_count = 0;
            results = new List<BoardEntite>();
            // Creates one slot per size, so results[k] holds the entite of size k + 1.
            allocateResults();
        }

        // Copy constructor
        public PlayerRate(PlayerRate b_)
        {
            this.id = b_.id;
            this.entite_max_size = b_.entite_max_size;
            this.mark_count = b_.mark_count;
            results = new List<BoardEntite>();
            foreach (PlayerRate.BoardEntite boardEntite in b_.results)
            {
                this.results.Add(new BoardEntite { Size = boardEntite.Size, Counted = boardEntite.Counted });
            }
        }


        // ICloneable
        public virtual Object Clone()
        {
            return new PlayerRate(this);
        }

        // IEquatable
        public override bool Equals(Object obj_)
        {
            if (Object.ReferenceEquals(obj_, null)) return false;
            if (Object.ReferenceEquals(this, obj_)) return true;
            if (GetType() != obj_.GetType()) return false;
            return Equals(obj_ as PlayerRate);
        }

        // IEquatable
        public bool Equals(PlayerRate that_)
        {
            // PlayerRate is a reference type and can be null.
            if (Object.ReferenceEquals(that_, null)) return false;
            return (this.id == that_.id)
                && (this.entite_max_size == that_.entite_max_size)
                && (this.mark_count == that_.mark_count)
                && (this.results.SequenceEqual(that_.results));
        }

        // override GetHashCode
        public override int GetHashCode()
        {
            return (int)this.id ^ this.entite_max_size
                ^ this.mark_count ^ this.results.Aggregate(0, (h, e) => h * 31 + e.GetHashCode());
        }

        // IComparable
        public int CompareTo(PlayerRate that_)
        {
            // A null argument throws instead of being ordered before or after this player.
            if (Object.ReferenceEquals(that_, null))
            {
                throw new ArgumentException("Compared object is null");
            }

            // Orders by OverallRate only, so two players with equal rates compare as 0 even when
            // Equals is false.
            return (this.OverallRate == that_.OverallRate)
                ? 0 : (this.OverallRate < that_.OverallRate) ? -1 : 1;
        }

        // Get identificator of the player.
        public PlayerId Id { get { return this.id; } }
        // Get count of the cube, filled by the player.
        public int MarkCount { get { return this.mark_count; } set { this.mark_count = value; } }

        // Increment count of cubes, which have been already filled by this player.
        public void AddMarkCount(int cnt_)
        {
            // Adds cnt_ as given; no range check is made on the result.
            this.mark_count += cnt_;
        }

        // Add one entite with the size size_.
        public void AddEntite(int size_)
        {
            // size_ is 1-based and lives at index size_ - 1. Sizes outside 1..EntiteMaxSize throw
            // ArgumentOutOfRangeException.
            this.results[size_ - 1].Counted++;
        }

        // Add cnt_ entites with the size size_.
        public void AddEntites(int size_, int cnt_)
        {
            this.results[size_ - 1].Counted += cnt_;
        }

        // Set count of entites with the size size_.
        public void SetEntites(int size_, int cnt_)
        {
            this.results[size_ - 1].Counted = cnt_;
        }

        // Remove one entite with the size size_.
        public void RemoveEntite(int size_)
        {
            // The count never goes below zero; removing from an empty size does nothing.
            if (this.results[size_ - 1].Counted > 0)
            {
                this.results[size_ - 1].Counted--;
            }
        }

        // Up scores to zero
        public void RemoveAll()
        {
            // Clears counts in place; the slots and their sizes are kept.
            foreach (PlayerRate.BoardEntite entite in this.results)
            {
                entite.Counted = 0;
            }
            this.mark_count = 0;
        }

        // EntiteMaxSize - get max size of entite.
        public int EntiteMaxSize { get { return entite_max_size; } }

        // Count of scores for the entite with the size size_.
        public int RateForEntiteWithSize(int size_)
        {
            return this.results[size_ - 1].Counted;
        }

        // Returns overall of rating of the player
        public int OverallRate
        {
            get
            {
                int returnedValue = 0;
                // Any entite of the maximum size yields a fixed 10000 and skips the positional
                // sum.
                if (this.entite_max_size > 0 && this.results[this.entite_max_size - 1].Counted > 0)
                {
                    return (int)GameConst.RATE_INF;
                }
                else
                {
                    // Each size weighs as a decimal digit: size 1 counts 1, size 2 counts 10, size
                    // 3 counts 100. With counts 3, 1, 2, 0 the rate is 3 + 10 + 200 = 213. The
                    // max-size slot is always 0 here. A count of 10 or more carries into the next
                    // digit, so 12 of size 1 rate the same as 1 of size 2 plus 2 of size 1.
                    for (int i = 0; i < this.results.Count; ++i)
                    {
                        int pow = (int)Math.Pow((int)GameConst.WEIGHT_ENTITE_MULTIPLIER, i);
                        returnedValue += this.results[i].Counted * pow;
                    }
                }

                return returnedValue;
            }
        }


        // Overrided method 'ToString' for printlining information about player rating.
        public override string ToString()
        {
            StringBuilder retStr = new StringBuilder();
            retStr.Append("Player ");
            // Any id other than A or B prints as NONE.
            retStr.Append((this.id == PlayerId.PLAYER_A) ? "A" :
                (this.id == PlayerId.PLAYER_B) ? "B" : "NONE");

            retStr.Append(", rate: ");
            foreach (PlayerRate.BoardEntite rec in this.results)
            {
                retStr.AppendFormat("{0}, ", rec.Counted);
            }
            retStr.AppendFormat("cubes count: {0}. ", mark_count);
            return retStr.ToString();
        }



        // ------------- [ Private part ] -------------- //


        private void allocateResults()
        {
            // Sizes run from 1 to entite_max_size; a size of 0 creates no slots.
            for (int i = 0; i < this.entite_max_size; i++)
            {
                PlayerRate.BoardEntite entite = new PlayerRate.BoardEntite();
                entite.Size = i + 1;
                this.results.Add(entite);
            }
        }


        // 'BoardEntite' - inner class, which provides all management of
        // possible scores, a player got during the game.
        private class BoardEntite : IEquatable<PlayerRate.BoardEntite>
        {
            // Constructor
            public BoardEntite()
            {
                this.size = 0;
                this.counted = 0;
            }

            // IEquatable
            public override bool Equals(Object obj_)
            {
                if (Object.ReferenceEquals(obj_, null)) return false;
                if (Object.ReferenceEquals(this, obj_)) return true;
                if (GetType() != obj_.GetType()) return false;
                return Equals(obj_ as PlayerRate.BoardEntite);
            }

            // IEquatable
            public bool Equals(PlayerRate.BoardEntite that_)
            {
                // BoardEntite is a reference type and can be null.
                if (Object.ReferenceEquals(that_, null)) return false;
                // Two entites are equal when both size and count match.
                return (this.size == that_.size)
                    && (this.counted == that_.counted);
            }

            // override GetHashCode
            public override int GetHashCode()
            {
                return size ^ counted;
            }

            // Max size of the entite.
            public int Size { get { return this.size; } set { this.size = value; } }
            // How much entites have been detected.
            public int Counted { get { return this.counted; } set { this.counted = value; } }

            private int size;
            private int counted;
        }


        private PlayerId id;    // player identificator
        private int entite_max_size;    // max size of entite
        private int mark_count; // count of the cube, filled by the player
        private List<BoardEntite> results;  // results - all possible results, which this player may get
    }
}
