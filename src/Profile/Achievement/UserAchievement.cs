/*
 * Per-user achievement progress whose equality and hash depend on Id alone, so two records with
 * the same Id but different progress count as equal in sets and dictionaries.
 */
using Data.Achievement;
using System;

namespace Profile.Achievement
{
    public class UserAchievement : IEquatable<UserAchievement>
    {
        public int Id;
        public string Name;
        public int CurrentUnit;
        public int UnlockedIndex;

        override public bool Equals(System.Object obj)
        {
            return Equals(obj as UserAchievement);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public bool Equals(UserAchievement other)
        {
            return other != null && other.Id == Id;
        }
    }    
}
