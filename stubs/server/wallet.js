// Wallet: adding money, withdrawals with an OTP, and the withdrawal and transaction histories,
// answered from the user's wallets and state.transactions.
//
// The payment gateway is a stand-in that is never paid: payment_url records a pending deposit and
// returns a link to its pay page (served here at /pay/<transaction id>); check_payment_status
// answers PENDING while the link is fresh (PENDING_MS) and FAILED after, never SUCCESS. add_coins/
// credits only a deposit that the server's records show paid, once.
//
// Nothing here marks a deposit paid (its record's `paid`); only the tests' own server,
// tests/Ludo.Tests/TestServer.js, may.
const PENDING_MS = 20000;

module.exports = (ctx) => {
  const { api, state, ok, fail, auth, byToken, addTransaction, HOST } = ctx;
  const wallets = (user) => ({ main_wallet: user.main_wallet, win_wallet: user.win_wallet });
  const deposit = (txn_id) => state.transactions.find((t) => t.txn_mode === 'deposit' && txn_id && t.txn_id === String(txn_id));

  // The gateway's replies, in its own shape.
  api.post('/payment_url', (req, res) => {
    const refuse = (status_msg) => res.json({ status_code: 0, status_msg });
    const user = byToken(req.body.token);
    if (!user) return refuse('Invalid token, please login again.');
    const amount = Number(req.body.amount);
    const { minimum_deposite_balance: min, maximum_deposite_balance: max } = state.settings;
    if (!Number.isInteger(amount) || amount < min || amount > max) return refuse(`Amount must be between ${min} and ${max}.`);
    const txn_id = String(req.body.transaction_id || '');
    if (!txn_id || deposit(txn_id)) return refuse('Invalid transaction id.');
    addTransaction(user, 'deposit', amount, 'P', { txn_id, payment_mode: 'UPI' });
    res.json({ status_code: 1, status_msg: 'Payment link created', qr_string: `http://${HOST}:3012/pay/${txn_id}`, transaction_id: txn_id });
  });

  api.get('/pay/:txn_id', (req, res) => {
    const txn = deposit(req.params.txn_id);
    if (!txn) return res.status(404).send('No such payment.');
    res.send(`Pay Rs ${txn.txn_amount} to ${state.settings.upiSetting} for ${txn.txn_id}: waiting for payment.`);
  });

  api.post('/check_payment_status', (req, res) => {
    const user = byToken(req.body.token);
    const txn = deposit(req.body.transaction_id);
    if (!user || !txn || txn.numeric_id !== user.numeric_id) return res.json({ status_code: 0, txn_status: 'FAILED', status_msg: 'Transaction not found' });
    const pending = txn.is_status === 'P' && Date.now() - txn.created_at < PENDING_MS;
    if (!pending && txn.is_status === 'P') txn.is_status = 'F';
    res.json({
      status_code: 1, txn_status: pending ? 'PENDING' : 'FAILED', status_msg: pending ? 'Waiting for payment' : 'Payment not received',
      transaction_id: txn.txn_id, amount: String(txn.txn_amount), utr: '',
    });
  });

  api.post('/add_coins', (req, res) => {
    const user = byToken(req.body.token);
    const txn = deposit(req.body.txn_id);
    if (!user || !txn || txn.numeric_id !== user.numeric_id) return fail(res, `No payment found for transaction ${req.body.txn_id}.`, 3);
    if (!txn.paid) return fail(res, `Payment for transaction ${txn.txn_id} has not been received.`, 3);
    if (txn.is_status === 'S') return fail(res, `Transaction ${txn.txn_id} was already added.`, 3);
    txn.is_status = 'S';
    user.main_wallet += txn.txn_amount;
    ok(res, wallets(user), 'Coins added');
  });

  api.post('/send_withdraw_otp', (req, res) => {
    const user = auth(req, res);
    if (user) ok(res, { otp: ctx.sendOtp(user.mobileno) }, 'OTP sent');
  });

  // The payout details of a request, or null when they are incomplete.
  const payout = (b) => {
    if (b.payment_type === 'upi' && b.upi_id) return { mode: 'upi', upi_id: b.upi_id };
    if (b.payment_type === 'paytm' && /^\d{10}$/.test(b.mobile_no || '')) return { mode: 'paytm', mobile_no: b.mobile_no };
    if (b.payment_type === 'bank' && b.account_no && b.ifsc_code && b.account_name)
      return { mode: 'bank', account_no: b.account_no, ifsc_code: b.ifsc_code, account_name: b.account_name };
    return null;
  };

  // New payout details need the OTP sent to the account's number; verified ones are remembered.
  api.post('/withdrawal_request', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const amount = Number(req.body.amount);
    const { minimum_withdraw_amount: min, maximum_withdraw_amount: max } = state.settings;
    if (!Number.isInteger(amount) || amount < min || amount > max) return fail(res, `Amount must be between ${min} and ${max}.`);
    if (amount > user.win_wallet) return fail(res, 'Insufficient balance in your win wallet.');
    const details = payout(req.body);
    if (!details) return fail(res, 'Please enter valid payout details.');
    const key = JSON.stringify(details);
    user.payouts = user.payouts || [];
    if (Number(req.body.verify_record) === 1) {
      if (!ctx.takeOtp(user.mobileno, req.body.otp)) return fail(res, 'Invalid OTP.');
      if (!user.payouts.includes(key)) user.payouts.push(key);
    } else if (!user.payouts.includes(key)) return fail(res, 'Please verify these payout details with an OTP.');
    user.win_wallet -= amount;
    addTransaction(user, 'withdraw', amount, 'P', { ...details, utr_id: null });
    ok(res, wallets(user), 'Withdrawal request submitted');
  });

  const mine = (user, mode) => state.transactions.filter((t) => t.numeric_id === user.numeric_id && (!mode || t.txn_mode === mode))
    .sort((a, b) => b.created_at - a.created_at);

  api.post('/withdrawl_history', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const status = { S: 'A', P: 'P', F: 'R' };
    ok(res, mine(user, 'withdraw').map((t) => ({ mode: t.mode, amount: t.txn_amount, status: status[t.is_status], utr_id: t.utr_id, created_at: t.created_at })));
  });

  // type: all or a txn_mode; time_period: today, yesterday or all (days of the server's clock).
  api.post('/transaction_history', (req, res) => {
    const user = auth(req, res);
    if (!user) return;
    const { type = 'all', time_period = 'all' } = req.body;
    const today = new Date().setHours(0, 0, 0, 0);
    const yesterday = new Date(today).setDate(new Date(today).getDate() - 1);
    const within = { today: [today, Infinity], yesterday: [yesterday, today], all: [-Infinity, Infinity] }[time_period];
    if (!within) return fail(res, 'Invalid time period.');
    ok(res, mine(user, type === 'all' ? null : type).filter((t) => t.created_at >= within[0] && t.created_at < within[1])
      .map((t) => ({ is_status: t.is_status, txn_mode: t.txn_mode, txn_amount: t.txn_amount, created_at: new Date(t.created_at).toISOString() })));
  });
};
