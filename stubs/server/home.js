// Home and profile: the notice (with the rules), the home banners (their images on the media
// server), the profile's stats from the finished games, and the profile update (multipart, with an
// uploaded picture kept here and served under the API base).
const crypto = require('crypto');
const multer = require('multer');

module.exports = (ctx) => {
  const { api, state, ok, fail, auth, userData, HOST } = ctx;
  const upload = multer({ storage: multer.memoryStorage() });

  // Newest notice first: the game shows the first one.
  api.get('/get_notice', (req, res) => ok(res, [...state.notices].reverse()));

  // A banner's image is a path on the media server.
  api.get('/get_banners', (req, res) =>
    ok(res, state.banners.map((b) => ({ ...b, image: `http://${HOST}:3011${b.image}` }))));

  // A player's stats from the games: wins by table, what was won and the win rate (also the game
  // server's profile of another player).
  ctx.profileStats = (user) => {
    const mine = ctx.gamesOf(user);
    const wins = (type) => mine.filter((x) => x.game.type === type && x.me.rank === 1).length;
    const won = wins('2') + wins('4') + wins('PVT');
    return {
      player_wise_total: { 2: wins('2'), 4: wins('4') },
      room_wise_total: { PVT: wins('PVT') },
      total_win_amount: mine.reduce((sum, x) => sum + Math.max(0, x.me.amount), 0),
      winning_percentage: mine.length ? (won * 100) / mine.length : 0,
    };
  };

  api.post('/profile', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    ok(res, {
      ...ctx.profileStats(user),
      state: user.state ? String(user.state) : '',
      referred_by: user.referred_by || null,
    });
  });

  // Uploaded pictures, by their path under the API base.
  const pictures = {};
  api.get('/uploads/:file', (req, res) => {
    const pic = pictures['uploads/' + req.params.file];
    if (!pic) return res.status(404).end();
    res.type(pic.mimetype).send(pic.buffer);
  });

  api.post('/profile_update', upload.single('profile_pic'), (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const { name, display_name, state: stateCode, referral_code, avatar } = req.body;
    // The older form (UpdateProfileScript) sends no display name: the player's own stays.
    if (!name) return fail(res, 'Name is required.');
    if (referral_code && !user.referred_by) {
      const referrer = state.users.find((u) => u.referral_code === referral_code && u !== user);
      if (!referrer) return fail(res, 'Invalid referral code.');
      user.referred_by = referral_code;
    }
    user.name = name;
    if (display_name) user.display_name = display_name;
    if (stateCode !== undefined) user.state = Number(stateCode) || 0;
    if (req.file) {
      const path = `uploads/${user.numeric_id}-${crypto.randomBytes(4).toString('hex')}.png`;
      pictures[path] = req.file;
      user.profilepic = path;
      user.avatar = 0;
    } else if (avatar !== undefined) {
      user.avatar = Number(avatar) || 0;
      user.profilepic = '';
    }
    const token = (req.body && req.body.token) || req.query.token;
    ok(res, { ...userData(user, token), state: String(user.state), referred_by: user.referred_by || null }, 'Profile updated');
  });
};
