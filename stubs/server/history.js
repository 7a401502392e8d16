// Win histories, leaderboard, referrals, invited friends and scratch cards, read from the finished
// games (state.games), the users' referral codes (referred_by holds the referrer's referral_code),
// the transactions (a referral commission is a 'bonus' transaction with referral_from, the friend's
// numeric_id) and the scratch cards (state.scratch_cards: { id, numeric_id, amount, status 0|1 }).
module.exports = (ctx) => {
  const { api, state, ok, fail, auth, addTransaction } = ctx;
  const DAY = 24 * 60 * 60 * 1000;

  // Seed rows may give created_at as a negative number, an age in ms before the server's start, so
  // that the lists of today, this week and this month are filled whenever the server starts.
  const start = Date.now();
  for (const rows of [state.users, state.games, state.transactions, state.scratch_cards])
    for (const row of rows) if (row.created_at < 0) row.created_at += start;

  const date = (ms) => new Date(ms).toISOString().replace('T', ' ').slice(0, 19);
  // The earliest time of a leaderboard period: today (since midnight), week and month (the last 7
  // and 30 days) or all.
  const since = (days) => {
    if (days === 'today') return new Date().setHours(0, 0, 0, 0);
    if (days === 'week') return Date.now() - 7 * DAY;
    if (days === 'month') return Date.now() - 30 * DAY;
    return 0;
  };

  // The user's rows of finished games of a type, newest first.
  const historyRows = (user, type) => ctx.gamesOf(user)
    .filter(({ game }) => game.type === type)
    .sort((a, b) => b.game.created_at - a.game.created_at)
    .map(({ game: g, me: p }) => ({ no_of_players: g.no_of_players, room_fee: g.room_fee, rank: p.rank, win_amount: p.amount, created_at: date(g.created_at) }));

  const PAGE = 10;
  api.post('/player_wise_history', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    if (req.body.type !== '2' && req.body.type !== '4') return fail(res, 'Invalid type.');
    const rows = historyRows(user, req.body.type);
    const page = Math.max(1, parseInt(req.body.page, 10) || 1);
    res.json({ status: 1, message: 'Success', currentPage: page, totalPages: Math.ceil(rows.length / PAGE), data: rows.slice((page - 1) * PAGE, page * PAGE) });
  });

  api.post('/private_table_history', (req, res) => {
    const user = auth(req, res);
    if (user) ok(res, historyRows(user, 'PVT'));
  });

  // Players ranked by what they won in the period's games.
  api.post('/leaderboard', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const from = since(req.body.days);
    const totals = {};
    for (const g of state.games.filter((x) => x.created_at >= from))
      for (const p of g.players) {
        const t = totals[p.numeric_id] || (totals[p.numeric_id] = { amount: 0, wins: 0 });
        t.amount += p.amount;
        if (p.rank === 1) t.wins++;
      }
    const rows = Object.keys(totals).map(Number)
      .map((id) => ({ u: state.users.find((x) => x.numeric_id === id), t: totals[id] }))
      .filter((r) => r.u && r.t.amount > 0)
      .sort((a, b) => b.t.amount - a.t.amount)
      .map(({ u, t }, i) => ({
        _id: String(u.numeric_id), numeric_id: u.numeric_id, name: u.display_name || u.name, avatar: String(u.avatar),
        profilepic: u.profilepic, win_wallet: u.win_wallet, total_match: u.total_match, totalWin: t.wins,
        totalWinningAmount: t.amount, rank: i + 1,
      }));
    ok(res, rows);
  });

  const friendsOf = (user) => state.users.filter((u) => u.referred_by && u.referred_by === user.referral_code);
  // What the user earned in referral commissions from a friend.
  const commission = (user, friend) => state.transactions
    .filter((t) => t.numeric_id === user.numeric_id && t.txn_mode === 'bonus' && t.referral_from === friend.numeric_id && t.is_status === 'S')
    .reduce((sum, t) => sum + t.txn_amount, 0);

  // The friends who joined in the period (month: the last 30 days; last_month: the 30 before),
  // by the commission they brought, best first.
  api.post('/referral_records', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const to = req.body.time_period === 'last_month' ? Date.now() - 30 * DAY : Date.now();
    const from = to - 30 * DAY;
    const rows = friendsOf(user).filter((u) => u.created_at >= from && u.created_at < to)
      .map((u) => ({ name: u.display_name || u.name, amount: commission(user, u), profile: u.profilepic, avatar: String(u.avatar) }))
      .sort((a, b) => b.amount - a.amount);
    ok(res, rows);
  });

  // Level 1: the friends the user referred; level 2: the friends they referred.
  api.post('/invited_friends', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    if (req.body.level !== '1' && req.body.level !== '2') return fail(res, 'Invalid level.');
    const friends = req.body.level === '1' ? friendsOf(user) : friendsOf(user).flatMap(friendsOf);
    const data = friends.map((u) => ({ id: String(u.numeric_id), name: u.display_name || u.name, username: u.username, profile: u.profilepic, avatar: u.avatar, refer_amount: commission(user, u) }));
    res.json({ status: 1, message: 'Success', data, total: data.reduce((sum, f) => sum + f.refer_amount, 0) });
  });

  const cardsOf = (user) => state.scratch_cards.filter((c) => c.numeric_id === user.numeric_id);

  // The user's cards; total is what the scratched ones gave.
  api.post('/scratch_card_list', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const cards = cardsOf(user);
    res.json({
      status: 1, message: 'Success', data: cards.map((c) => ({ id: c.id, amount: c.amount, status: c.status })),
      total: cards.filter((c) => c.status === 1).reduce((sum, c) => sum + c.amount, 0),
    });
  });

  // A card is scratched once: its amount goes to the main wallet.
  api.post('/scratch_reward', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const card = cardsOf(user).find((c) => c.id === req.body.scratchId);
    if (!card) return fail(res, 'Invalid scratch card.');
    if (card.status === 1) return fail(res, 'Scratch card already scratched.');
    card.status = 1;
    user.main_wallet += card.amount;
    addTransaction(user, 'scratch_card', card.amount, 'S', { scratch_id: card.id });
    ok(res, { main_wallet: user.main_wallet }, 'Reward added to your wallet');
  });
};
