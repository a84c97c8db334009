/*
 * Plain data holders for user accounts, user profiles and inventory items, and for the inputs and
 * outputs of profile operations such as creating, listing and looking up users and adding,
 * removing, transferring or bartering items. Each class exposes public mutable fields and has two
 * constructors: one takes optional parameters that default strings to empty and numbers to zero,
 * and one copies another instance. Each copy constructor returns early on a null source, which
 * leaves that class's own fields at their initializer values. List, dictionary and Variant fields
 * are never overwritten with null by either constructor, so they end up holding either the
 * caller's object or a fresh empty one. Two request types extend a smaller type and take an
 * instance of it as their base argument.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Solrania
{
    public class ProfileUserCreateIn {
        public string Login = "";
        public string Name = "";
        public string Desc = "";
        public string PWHash = "";
        public ProfileUserCreateIn(string _login = "", string _name = "", string _desc = "", string _pwhash = "")
        {
            this.Login = _login;
            this.Name = _name;
            this.Desc = _desc;
            this.PWHash = _pwhash;
        }
        /// <summary>
        /// Copies field by field. Strings are immutable, so the new object's strings stay
        /// independent of the source even though the references are shared.
        /// </summary>
        public ProfileUserCreateIn(ProfileUserCreateIn _copy)
        {
            // A null source gives the same state as calling the other constructor with no
            // arguments: all four strings empty.
            if (_copy == null) {
                return;
            }
            this.Login = _copy.Login;
            this.Name = _copy.Name;
            this.Desc = _copy.Desc;
            this.PWHash = _copy.PWHash;
        }
    }
    
    public class ProfileUserPwHashIn {
        public string UserID = "";
        public string PWHash = "";
        public ProfileUserPwHashIn(string _userid = "", string _pwhash = "")
        {
            this.UserID = _userid;
            this.PWHash = _pwhash;
        }
        /// <summary>
        /// Same pattern as above: a null source leaves UserID and PWHash empty.
        /// </summary>
        public ProfileUserPwHashIn(ProfileUserPwHashIn _copy)
        {
            if (_copy == null) {
                return;
            }
            this.UserID = _copy.UserID;
            this.PWHash = _copy.PWHash;
        }
    }
    
    /// <summary>
    /// Account record carrying ItemCommon data. The _base argument goes straight to the ItemCommon
    /// constructor, which runs before the assignments below.
    /// </summary>
    public class User : ItemCommon {
        public string ID = "";
        public string Login = "";
        public string Name = "";
        public string PWHash = "";
        public string Desc = "";
        public User(string _id = "", string _login = "", string _name = "", string _pwhash = "", string _desc = "", ItemCommon _base = null) : base(_base)
        {
            this.ID = _id;
            this.Login = _login;
            this.Name = _name;
            this.PWHash = _pwhash;
            this.Desc = _desc;
        }
        /// <summary>
        /// base(_copy) runs before the null check, so the ItemCommon constructor also receives the
        /// null. Only the five User fields are guarded here.
        /// </summary>
        public User(User _copy) : base(_copy)
        {
            if (_copy == null) {
                return;
            }
            this.ID = _copy.ID;
            this.Login = _copy.Login;
            this.Name = _copy.Name;
            this.PWHash = _copy.PWHash;
            this.Desc = _copy.Desc;
        }
    }
    
    /// <summary>
    /// Offset is a string, not a number. Count is a long that defaults to 0L when omitted.
    /// </summary>
    public class ProfileUsersListIn {
        public string Offset = "";
        public long Count;
        public ProfileUsersListIn(string _offset = "", long _count = 0L)
        {
            this.Offset = _offset;
            this.Count = _count;
        }
        public ProfileUsersListIn(ProfileUsersListIn _copy)
        {
            if (_copy == null) {
                return;
            }
            this.Offset = _copy.Offset;
            this.Count = _copy.Count;
        }
    }
    
    public class ProfileUsersListOut {
        public long Count;
        public List<string> UserIDs = new List<string>();
        /// <summary>
        /// A null _userids keeps the empty list from the field initializer. A non-null list is
        /// stored by reference, so later changes the caller makes to it also show up in UserIDs.
        /// </summary>
        public ProfileUsersListOut(long _count = 0L, List<string> _userids = null)
        {
            this.Count = _count;
            if (_userids != null) {
                this.UserIDs = _userids;
            }
        }
        public ProfileUsersListOut(ProfileUsersListOut _copy)
        {
            if (_copy == null) {
                return;
            }
            this.Count = _copy.Count;
            // The copy shares the source's List object rather than cloning it. Adding "u7" to one
            // instance's UserIDs makes it appear in the other's as well.
            if (_copy.UserIDs != null) {
                this.UserIDs = _copy.UserIDs;
            }
        }
    }
    
    public class ProfileUserLookupIn {
        public string Login = "";
        public string Name = "";
        public ProfileUserLookupIn(string _login = "", string _name = "")
        {
            this.Login = _login;
            this.Name = _name;
        }
        public ProfileUserLookupIn(ProfileUserLookupIn _copy)
        {
            if (_copy == null) {
                return;
            }
            this.Login = _copy.Login;
            this.Name = _copy.Name;
        }
    }
    
    /// <summary>
    /// Per-user state kept apart from the User account record. It has three Timestamp fields, a
    /// Variant for Data, and four string lists.
    /// </summary>
    public class UserProfile {
        public string ID = "";
        public string Tags = "";
        public Timestamp FirstLogin;
        public Timestamp BanStart;
        public Timestamp BanEnd;
        public List<string> Comments = new List<string>();
        public Variant Data = new Variant();
        public List<string> LinkedAccounts = new List<string>();
        public List<string> Friends = new List<string>();
        public List<string> Blocked = new List<string>();
        /// <summary>
        /// Timestamp parameters default to default(Timestamp). Each of the five reference
        /// parameters (four lists and Data) falls back to its field initializer when passed null.
        /// </summary>
        public UserProfile(string _id = "", string _tags = "", Timestamp _firstlogin = default(Timestamp), Timestamp _banstart = default(Timestamp), Timestamp _banend = default(Timestamp), List<string> _comments = null, Variant _data = null, List<string> _linkedaccounts = null, List<string> _friends = null, List<string> _blocked = null)
        {
            this.ID = _id;
            this.Tags = _tags;
            this.FirstLogin = _firstlogin;
            this.BanStart = _banstart;
            this.BanEnd = _banend;
            if (_comments != null) {
                this.Comments = _comments;
            }
            if (_data != null) {
                this.Data = _data;
            }
            if (_linkedaccounts != null) {
                this.LinkedAccounts = _linkedaccounts;
            }
            if (_friends != null) {
                this.Friends = _friends;
            }
            if (_blocked != null) {
                this.Blocked = _blocked;
            }
        }
        public UserProfile(UserProfile _copy)
        {
            if (_copy == null) {
                return;
            }
            this.ID = _copy.ID;
            this.Tags = _copy.Tags;
            this.FirstLogin = _copy.FirstLogin;
            this.BanStart = _copy.BanStart;
            this.BanEnd = _copy.BanEnd;
            // Comments, LinkedAccounts, Friends and Blocked are shared with the source, not
            // cloned. Removing a friend from the copy's list also removes it from the source.
            if (_copy.Comments != null) {
                this.Comments = _copy.Comments;
            }
            if (_copy.Data != null) {
                this.Data = _copy.Data;
            }
            if (_copy.LinkedAccounts != null) {
                this.LinkedAccounts = _copy.LinkedAccounts;
            }
            if (_copy.Friends != null) {
                this.Friends = _copy.Friends;
            }
            if (_copy.Blocked != null) {
                this.Blocked = _copy.Blocked;
            }
        }
    }
    
    /// <summary>
    /// Inventory entry that ties an item Name and Count to a UserID. The ItemCommon data is passed
    /// through the same way as in User.
    /// </summary>
    public class InvItem : ItemCommon {
        public string ID = "";
        public string UserID = "";
        public string Name = "";
        public long Count;
        public InvItem(string _id = "", string _userid = "", string _name = "", long _count = 0L, ItemCommon _base = null) : base(_base)
        {
            this.ID = _id;
            this.UserID = _userid;
            this.Name = _name;
            this.Count = _count;
        }
        /// <summary>
        /// As in User, the ItemCommon constructor receives _copy before the null check.
        /// </summary>
        public InvItem(InvItem _copy) : base(_copy)
        {
            if (_copy == null) {
                return;
            }
            this.ID = _copy.ID;
            this.UserID = _copy.UserID;
            this.Name = _copy.Name;
            this.Count = _copy.Count;
        }
    }
    
    /// <summary>
    /// Addresses the item by its ItemID alone, whereas the next type addresses it by UserID plus
    /// Name.
    /// </summary>
    public class ProfileItemRemIn {
        public string ItemID = "";
        public long Count;
        public ProfileItemRemIn(string _itemid = "", long _count = 0L)
        {
            this.ItemID = _itemid;
            this.Count = _count;
        }
        public ProfileItemRemIn(ProfileItemRemIn _copy)
        {
            if (_copy == null) {
                return;
            }
            this.ItemID = _copy.ItemID;
            this.Count = _copy.Count;
        }
    }
    
    public class ProfileItemRemByNameIn {
        public string UserID = "";
        public string Name = "";
        public long Count;
        public ProfileItemRemByNameIn(string _userid = "", string _name = "", long _count = 0L)
        {
            this.UserID = _userid;
            this.Name = _name;
            this.Count = _count;
        }
        public ProfileItemRemByNameIn(ProfileItemRemByNameIn _copy)
        {
            if (_copy == null) {
                return;
            }
            this.UserID = _copy.UserID;
            this.Name = _copy.Name;
            this.Count = _copy.Count;
        }
    }
    
    /// <summary>
    /// Name and Count pair that ProfileItemAddIn reuses as its base.
    /// </summary>
    public class ProfileItemNameCount {
        public string Name = "";
        public long Count;
        public ProfileItemNameCount(string _name = "", long _count = 0L)
        {
            this.Name = _name;
            this.Count = _count;
        }
        public ProfileItemNameCount(ProfileItemNameCount _copy)
        {
            if (_copy == null) {
                return;
            }
            this.Name = _copy.Name;
            this.Count = _copy.Count;
        }
    }
    
    /// <summary>
    /// The base argument supplies Name and Count through the ProfileItemNameCount copy constructor.
    /// For example, new ProfileItemAddIn("u1", new ProfileItemNameCount("gold", 5)) gives UserID
    /// "u1", Name "gold" and Count 5. Passing null as the base gives Name "" and Count 0.
    /// </summary>
    public class ProfileItemAddIn : ProfileItemNameCount {
        public string UserID = "";
        public ProfileItemAddIn(string _userid = "", ProfileItemNameCount _base = null) : base(_base)
        {
            this.UserID = _userid;
        }
        /// <summary>
        /// base(_copy) works because a ProfileItemAddIn is a ProfileItemNameCount. Name and Count
        /// are copied there first, then UserID here.
        /// </summary>
        public ProfileItemAddIn(ProfileItemAddIn _copy) : base(_copy)
        {
            if (_copy == null) {
                return;
            }
            this.UserID = _copy.UserID;
        }
    }
    
    public class ProfileItemUserName {
        public string UserID = "";
        public string Name = "";
        public ProfileItemUserName(string _userid = "", string _name = "")
        {
            this.UserID = _userid;
            this.Name = _name;
        }
        public ProfileItemUserName(ProfileItemUserName _copy)
        {
            if (_copy == null) {
                return;
            }
            this.UserID = _copy.UserID;
            this.Name = _copy.Name;
        }
    }
    
    /// <summary>
    /// An item ID with a Count. It is used on its own in barter offers and as the base of
    /// ProfileItemTransferIn.
    /// </summary>
    public class ProfileItemMove {
        public string ID = "";
        public long Count;
        public ProfileItemMove(string _id = "", long _count = 0L)
        {
            this.ID = _id;
            this.Count = _count;
        }
        public ProfileItemMove(ProfileItemMove _copy)
        {
            if (_copy == null) {
                return;
            }
            this.ID = _copy.ID;
            this.Count = _copy.Count;
        }
    }
    
    /// <summary>
    /// Adds only the receiving UserIDTo. ID and Count come from the ProfileItemMove base. For
    /// example, new ProfileItemTransferIn("u2", new ProfileItemMove("i9", 3)) gives ID "i9", Count
    /// 3 and UserIDTo "u2". A null base leaves ID empty and Count 0.
    /// </summary>
    public class ProfileItemTransferIn : ProfileItemMove {
        public string UserIDTo = "";
        public ProfileItemTransferIn(string _useridto = "", ProfileItemMove _base = null) : base(_base)
        {
            this.UserIDTo = _useridto;
        }
        public ProfileItemTransferIn(ProfileItemTransferIn _copy) : base(_copy)
        {
            if (_copy == null) {
                return;
            }
            this.UserIDTo = _copy.UserIDTo;
        }
    }
    
    /// <summary>
    /// Holds two user IDs and one list of ProfileItemMove entries for each side. Each entry names
    /// an item ID and a Count.
    /// </summary>
    public class ProfileItemBarterIn {
        public string UserIDA = "";
        public string UserIDB = "";
        public List<ProfileItemMove> OfferA = new List<ProfileItemMove>();
        public List<ProfileItemMove> OfferB = new List<ProfileItemMove>();
        /// <summary>
        /// A null offer list keeps the empty list from the initializer, so OfferA and OfferB are
        /// non-null right after construction.
        /// </summary>
        public ProfileItemBarterIn(string _userida = "", string _useridb = "", List<ProfileItemMove> _offera = null, List<ProfileItemMove> _offerb = null)
        {
            this.UserIDA = _userida;
            this.UserIDB = _useridb;
            if (_offera != null) {
                this.OfferA = _offera;
            }
            if (_offerb != null) {
                this.OfferB = _offerb;
            }
        }
        public ProfileItemBarterIn(ProfileItemBarterIn _copy)
        {
            if (_copy == null) {
                return;
            }
            this.UserIDA = _copy.UserIDA;
            this.UserIDB = _copy.UserIDB;
            // Both offer lists, and the ProfileItemMove objects inside them, are shared with the
            // source. Changing an entry's Count through the copy also changes it in the source.
            if (_copy.OfferA != null) {
                this.OfferA = _copy.OfferA;
            }
            if (_copy.OfferB != null) {
                this.OfferB = _copy.OfferB;
            }
        }
    }
    
    /// <summary>
    /// Settings keyed by an item Name: a CountMaxU number, a LimitAddInterval Timestamp, and
    /// free-form string pairs in Params.
    /// </summary>
    public class ProfileItemClassConfig {
        public string Name = "";
        public long CountMaxU;
        public Timestamp LimitAddInterval;
        public Dictionary<string,string> Params = new Dictionary<string,string>();
        public ProfileItemClassConfig(string _name = "", long _countmaxu = 0L, Timestamp _limitaddinterval = default(Timestamp), Dictionary<string,string> _params = null)
        {
            this.Name = _name;
            this.CountMaxU = _countmaxu;
            this.LimitAddInterval = _limitaddinterval;
            if (_params != null) {
                this.Params = _params;
            }
        }
        public ProfileItemClassConfig(ProfileItemClassConfig _copy)
        {
            if (_copy == null) {
                return;
            }
            this.Name = _copy.Name;
            this.CountMaxU = _copy.CountMaxU;
            this.LimitAddInterval = _copy.LimitAddInterval;
            // Params is shared by reference with the source, so adding a key through one instance
            // also changes the other.
            if (_copy.Params != null) {
                this.Params = _copy.Params;
            }
        }
    }
}
