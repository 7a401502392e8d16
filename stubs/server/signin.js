// Stand-in for the game portal's sign-in (OAuth authorization codes), reached through LUDO_HOSTS
// (api.gameportal.example=127.0.0.1:3012). The portal's sign-in page is /auth/authorize: a user
// of this server signs in with mobile number and password and is sent back to the app's link with
// a one-time code; /auth/token trades that code for an access token; /Profile/basicinfo answers
// the holder of a token.
const crypto = require('crypto');

module.exports = (ctx) => {
  const { api } = ctx;
  const codes = {};
  const tokens = {};

  api.get('/auth/authorize', (req, res) => {
    const { client_id, redirect_uri, mobile_no, password } = req.query;
    const user = ctx.byMobile(mobile_no);
    if (!user || user.password !== password) return res.status(401).json({ error: 'access_denied' });
    if (!client_id || !redirect_uri) return res.status(400).json({ error: 'invalid_request' });
    const code = crypto.randomBytes(12).toString('hex');
    codes[code] = { numeric_id: user.numeric_id, client_id, redirect_uri };
    res.redirect(redirect_uri + '?code=' + code);
  });

  api.post('/auth/token', (req, res) => {
    const { grant_type, client_id, code, redirect_uri } = req.body;
    const issued = codes[code];
    if (grant_type !== 'authorization_code' || !issued || issued.client_id !== client_id || issued.redirect_uri !== redirect_uri)
      return res.status(400).json({ error: 'invalid_grant' });
    delete codes[code];
    const access_token = crypto.randomBytes(24).toString('hex');
    tokens[access_token] = issued.numeric_id;
    res.json({ access_token, token_type: 'Bearer', expires_in: 3600 });
  });

  api.get('/Profile/basicinfo', (req, res) => {
    const token = (req.get('Authorization') || '').replace(/^Bearer /, '');
    const user = ctx.state.users.find((u) => u.numeric_id === tokens[token]);
    if (!user) return res.status(401).json({ error: 'invalid_token' });
    res.json({ id: user.numeric_id, name: user.name, username: user.username, mobileno: user.mobileno });
  });
};
