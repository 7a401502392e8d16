// Stand-in for the payment gateway's notice that a payment went through. Nothing in the game
// calls it and the gateway never sends it by itself: only code in tests/ does, as a payer would,
// so that a test account has money to play with. It records a paid deposit and credits it.
module.exports = (ctx) => {
  const { api, ok, fail, auth, addTransaction } = ctx;

  api.post('/gateway/paid', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const amount = Number(req.body.amount);
    if (!(amount > 0)) return fail(res, 'Invalid amount.');
    user.main_wallet += amount;
    ok(res, addTransaction(user, 'deposit', amount, 'S'));
  });
};
